/*
 * A user record as exchanged with the service: an account part (uid, mail, name, created, access,
 * language) followed by profile_ fields for name, country, about text, gender, age and address.
 * Every member is a string under a wire name equal to its property name. A member absent from a
 * reply stays null, so callers must check each field before use. The same type serves as the
 * payload of RegisterResponse and as SystemConnectData.user.
 */
using System.Runtime.Serialization;

namespace CYNENO
{
    [DataContract()]
    public class UserData
    {
        /// <summary>
        /// uid is text, so identifiers are compared as strings, not numbers.
        /// </summary>
        private string _uid;
        private string _mail;
        private string _name;
        /// <summary>
        /// created and access are strings here, whereas GalleryData and ReviewsData type created as
        /// int. Any time arithmetic therefore needs parsing first.
        /// </summary>
        private string _created;
        private string _access;
        private string _language;
        private string _profile_country;
        private string _profile_firstname;
        private string _profile_lastname;
        private string _profile_about;
        private string _profile_gender;
        /// <summary>
        /// Age is a string, so an empty or non-numeric value passes deserialization and must be
        /// validated wherever a number is needed.
        /// </summary>
        private string _profile_age;
        private string _profile_postcode;
        private string _profile_address1;
        private string _profile_address2;
        private string _profile_city;

        [DataMember(Name = "uid")]
        public string uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        [DataMember(Name = "mail")]
        public string mail
        {
            get { return _mail; }
            set { _mail = value; }
        }
        [DataMember(Name = "name")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember(Name = "created")]
        public string created
        {
            get { return _created; }
            set { _created = value; }
        }
        [DataMember(Name = "access")]
        public string access
        {
            get { return _access; }
            set { _access = value; }
        }
        [DataMember(Name = "language")]
        public string language
        {
            get { return _language; }
            set { _language = value; }
        }
        [DataMember(Name = "profile_country")]
        public string profile_country
        {
            get { return _profile_country; }
            set { _profile_country = value; }
        }
        [DataMember(Name = "profile_firstname")]
        public string profile_firstname
        {
            get { return _profile_firstname; }
            set { _profile_firstname = value; }
        }
        [DataMember(Name = "profile_lastname")]
        public string profile_lastname
        {
            get { return _profile_lastname; }
            set { _profile_lastname = value; }
        }
        [DataMember(Name = "profile_about")]
        public string profile_about
        {
            get { return _profile_about; }
            set { _profile_about = value; }
        }
        [DataMember(Name = "profile_gender")]
        public string profile_gender
        {
            get { return _profile_gender; }
            set { _profile_gender = value; }
        }
        [DataMember(Name = "profile_age")]
        public string profile_age
        {
            get { return _profile_age; }
            set { _profile_age = value; }
        }
        [DataMember(Name = "profile_postcode")]
        public string profile_postcode
        {
            get { return _profile_postcode; }
            set { _profile_postcode = value; }
        }
        [DataMember(Name = "profile_address1")]
        public string profile_address1
        {
            get { return _profile_address1; }
            set { _profile_address1 = value; }
        }
        [DataMember(Name = "profile_address2")]
        public string profile_address2
        {
            get { return _profile_address2; }
            set { _profile_address2 = value; }
        }
        [DataMember(Name = "profile_city")]
        public string profile_city
        {
            get { return _profile_city; }
            set { _profile_city = value; }
        }
    }
}
