/*
 * Declares an empty Service class and an Error exception whose ThrowException throws an Error with
 * UploadContext.Localized(id) as its message.
 */
using System;
using IxviVan;

namespace Upload.ZaltaNiaAPI
{
    public class Service
    {
    };

    public class Error : Exception
    {
        public Error(string message) : base(message)
        {
        }

        public Error() : base("")
        {
        }

        public static void ThrowException(string id)
        {
            throw new Error(UploadContext.Localized(id));
        }
    };
};
