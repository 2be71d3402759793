/*
 * Plain holder for a file's name, path and size, with no data-contract attributes.
 */
using System;

namespace CYNENO
{
    public class Photo
    {
        public String File;
        public String FilePath;
        /// <summary>
        /// ValueType accepts any boxed value type, so a reader must cast it to the exact type
        /// stored.
        /// </summary>
        public ValueType FileSize;
    }
}
