/*
 * Reply envelope for an echo call: a boolean under "#error" and an EchoData payload under "#data".
 * A member absent from the reply stays at its default (false or null).
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class EchoResponse
    {
        private bool _error;
        private EchoData _data;

        [DataMember(Name = "#error")]
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public EchoData data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
