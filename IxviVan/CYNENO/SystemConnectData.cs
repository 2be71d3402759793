/*
 * Session details returned on connect: the session id, the session name and the connected user.
 * The user reuses the same UserData type that RegisterResponse carries, so both replies share one
 * user shape.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class SystemConnectData
    {
        private string _sessid;
        private string _session_name;
        private UserData _user;

        [DataMember(Name = "sessid")]
        public string sessid
        {
            get { return _sessid; }
            set { _sessid = value; }
        }
        [DataMember(Name = "session_name")]
        public string session_name
        {
            get { return _session_name; }
            set { _session_name = value; }
        }
        [DataMember(Name = "user")]
        public UserData user
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
