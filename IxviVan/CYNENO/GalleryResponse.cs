/*
 * Envelope for a gallery listing: a boolean under "#error" and an array of GalleryData under
 * "#data". The array stays null if "#data" is absent.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class GalleryResponse
    {
        private bool _error;
        private GalleryData[] _data;

        [DataMember(Name = "#error")]
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public GalleryData[] data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
