using System.Runtime.Serialization;

namespace CYNENO
{
    /// <summary>
    /// The "#error" and "#data" keys begin with '#', so they can only be mapped through explicit
    /// DataMember names.
    /// </summary>
    [DataContract()]
    public class SystemConnectResponse
    {
        private bool _error;
        private SystemConnectData _data;

        /// <summary>
        /// Typed bool; a reply whose "#error" holds a string matches ErrorTextResponse or
        /// ErrorMessageResponse instead.
        /// </summary>
        [DataMember(Name = "#error")]
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public SystemConnectData data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
