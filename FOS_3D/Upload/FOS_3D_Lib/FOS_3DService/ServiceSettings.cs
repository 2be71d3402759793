using System;

using FOS_3D_Resource;

namespace Upload.FOS_3D_Lib.FOS_3DService {
	/*
	 * 	The print service's URLs and ids, from System/FOS_3D.frs beside the program
	 */
	public static class ServiceSettings {
		public static Service Load() {
			// A fresh Service is built on every call, with all six keys read again from the shared
			// manager instance.
			FOS_3D_ResourceManager manager = FOS_3D_ResourceManager.GetInstance();
			Service service = new Service();
			service.AppGateURL = manager.GetString("AppGateURL");
			service.AppRecURL = manager.GetString("AppRecURL");
			service.AppOrderURL = manager.GetString("AppOrderURL");
			service.AppID = manager.GetString("AppID");
			service.CgID = manager.GetString("CgID");
			service.GdID = manager.GetString("GdID");
			return service;
		}
	}
}
