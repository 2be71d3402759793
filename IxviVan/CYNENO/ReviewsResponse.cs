/*
 * Envelope for a review listing: a boolean under "#error" and an array of ReviewsData under
 * "#data". The array is null when "#data" is absent.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class ReviewsResponse
    {
        private bool _error;
        private ReviewsData[] _data;

        [DataMember(Name = "#error")]
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        [DataMember(Name = "#data")]
        public ReviewsData[] data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
