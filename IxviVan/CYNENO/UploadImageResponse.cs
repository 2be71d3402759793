/*
 * Envelope for an upload reply: a boolean under "#error" and an UploadImageData payload under
 * "#data".
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class UploadImageResponse
    {
        private bool _error;
        private UploadImageData _data;

        [DataMember(Name = "#error")]
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public UploadImageData data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
