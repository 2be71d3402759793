/*
 * Echo payload holding one message. Its DataMember sets no Name, so the wire name is the property
 * name.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class EchoData
    {
        private string _message;

        [DataMember()]
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
