/*
 * Envelope for a registration reply: a boolean under "#error" and a UserData record under "#data".
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class RegisterResponse
    {
        private bool _error;
        private UserData _data;

        [DataMember(Name = "#error")]
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public UserData data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
