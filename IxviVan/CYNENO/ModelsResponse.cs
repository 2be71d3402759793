/*
 * Envelope for a model listing: a boolean under "#error" and an array of ModelsData under "#data".
 * The array is null when "#data" is missing.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class ModelsResponse
    {
        private bool _error;
        private ModelsData[] _data;

        [DataMember(Name = "#error")]
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public ModelsData[] data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
