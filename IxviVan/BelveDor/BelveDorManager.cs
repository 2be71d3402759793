/*
 * Loads a UTF-8 string table from a "System" folder beside the executable, and serves strings,
 * control captions and images from that folder. A single lazily created instance holds the table.
 * Its constructor resolves the folder and loads "IxviVan.frs" straight away, so lookups work right
 * after GetInstance. Initialize can be called again to replace the table with another file, and
 * GetControlString builds on GetString.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace BelveDor {
    class BelveDorManager {

        /// <summary>
        /// Keys are the text before the first comma of each line. A repeated key keeps every value,
        /// but GetString returns only the first, so the earliest line in the file wins.
        /// </summary>
        private readonly NameValueCollection stringCollection = new NameValueCollection();

        private string resourceDirectory;
        private static BelveDorManager myInstance = null;
        private static readonly String CONTROL_SUFFIX = ".Resource";

        public static BelveDorManager GetInstance() {
            if (myInstance == null) {
                myInstance = new BelveDorManager();
            }
            return myInstance;
        }

        private BelveDorManager() {

            try {
                // If the folder cannot be resolved, the constructor returns with resourceDirectory
                // null and an empty table. GetString then returns "" and GetControlString returns
                // the control's own Text.
                resourceDirectory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "System");
            } catch {
                return;
            }

            Initialize("IxviVan.frs");
        }

        public void Initialize(String fileName) {
            String line = null;
            StreamReader reader = null;
            int commaPosition;
            String comment;
            int commentLength;
            String key;
            String value;

            line = null;
            reader = null;
            try {
                reader = new StreamReader(Path.Combine(resourceDirectory, fileName), System.Text.Encoding.UTF8);
            } catch (Exception) {
                return;
            }

            comment = "//";
            commentLength = comment.Length;
            try {
                line = null;
                // The table is cleared only after the file has opened, so a failed open keeps the
                // previous table.
                stringCollection.Clear();
                while (true) {
                    line = reader.ReadLine();
                    if (line == null) break;
                    if (commentLength <= line.Length && comment.Equals(line.Substring(0, commentLength))) continue;
                    // Only the first comma splits the line: "btnOk.Resource,OK, go" gives key
                    // "btnOk.Resource" and value "OK, go". A line with no comma, or one that
                    // starts with a comma, is skipped.
                    commaPosition = line.IndexOf(",");
                    if (commaPosition <= 0) continue;

                    key = line.Substring(0, commaPosition);
                    value = line.Substring(commaPosition + 1, line.Length - (commaPosition + 1));

                    stringCollection.Add(key, value);
                }
            } finally {
                reader.Close();
                if (reader != null) { reader.Dispose(); }
                reader = null;
            }
        }

        public String GetString(String id) {
            String[] res = null;

            try {
                res = stringCollection.GetValues(id);
                if (res == null || res.Length <= 0) {
                    return "";
                }

                return res[0];
            } catch (Exception) {
                return "";

            }
        }

        public Image GetImage(String fileName) {
            Image image;
            String path = null;
            path = Path.Combine(resourceDirectory, fileName);
            image = null;

            try {
                image = Image.FromFile(path);
            } catch (Exception) {
                return null;
            }

            return image;
        }

        public String GetControlString(Control control) {
            String resourceText = null;

            try {
                // A control named "btnOk" is looked up as "btnOk.Resource". A missing key or an
                // empty value falls back to the control's current Text.
                resourceText = GetString(control.Name + CONTROL_SUFFIX);
                if (String.IsNullOrEmpty(resourceText)) {
                    return control.Text;
                }
                return resourceText;
            } catch (Exception) {
                return "";
            }
        }
    }
}
