using System;
using System.Net;

namespace Upload.FOS_3D_Lib {
	/*
	 * 	Session: the print session and the uploads through CyviTo
	 */
	public partial class Session {
		
		/*
		 *  Gets the print session from the gate
		 */
		public void Open() {
			try {
				Check(_cyviTo.GetSession(_host.AppGateURL, _host.AppID, _host.CgID, _host.GdID));
			} catch (WebException e) {
				CatchWebException(e);
			}
		}
		
		/*
		 *  Sends one photo to the receiver
		 */
		public void Upload(PhotoFile photo) {
			try {
				Check(_cyviTo.UploadFile(photo.FileName, _host.AppRecURL));
			} catch (WebException e) {
				CatchWebException(e);
			}
		}
		
		/*
		 *  Opens the print service's page for this session
		 */
		public void AccessNetPrintService() {
			if (!_cyviTo.AccessNetPrintService(_host.AppOrderURL))
				throw new Error(_cyviTo.ErrorMessage);
		}
		
		/*
		 *  -1 carries CyviTo's message; any other non-zero Result is the server's error
		 */
		private void Check(int result) {
			if (result == -1)
				throw new Error(_cyviTo.ErrorMessage);
			if (result != 0)
				Error.ThrowException("ErrMsg_ServerResponse");
		}
		
		private void Cleanup() {
			ReleaseCyviTo();
		}
	}
}
