/*
 * Wraps one photo file for upload and prepares it. Avail accepts only existing files ending in
 * .jpg or .jpeg. Prepare can make an upright copy from the EXIF orientation and a copy shrunk by
 * ResizeFile, and then builds a thumbnail. Each copy is written into the given temporary folder
 * under a free name from RenameFilename; File then points at the newest copy, while FileName keeps
 * the path given to the constructor. ResizeFile reads the file into memory, scales it with
 * ResizeBitmap so its longer side is 1024 px, rewrites the EXIF size tags and saves it in the
 * source format. Errors from preparation are not caught here, and Error is a slot a caller can
 * fill.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Upload
{
    /// <summary>
    /// アップロードする写真ファイル
    /// </summary>
    public class PhotoFile : System.IDisposable
    {
        #region Members

        /// <summary>
        /// Made last in Prepare; null until Prepare has run.
        /// </summary>
        Image _thumb;
        /// <summary>
        /// Set only through the Error property; nothing in this class fills it.
        /// </summary>
        Exception _error;
        /// <summary>
        /// Starts as the source file; Prepare replaces it with each copy it writes, so after
        /// Prepare it names the latest copy.
        /// </summary>
        FileInfo _finfo;
        string _path;

        /// <summary>
        /// Avail compares these against the lower-cased extension, so .JPG and .Jpeg also pass.
        /// </summary>
        private const String JPG_FILE_EXT_STR = ".jpg";
        private const String JPEG_FILE_EXT_STR = ".jpeg";
        /// <summary>
        /// Bounding box for the thumbnail; Prepare fits the image inside it and keeps the aspect
        /// ratio.
        /// </summary>
        private const int THUMB_WIDTH = 160;
        private const int THUMB_HEIGHT = 120;

        #endregion

        #region Members(Public)

        /// <summary>
        /// ファイル情報
        /// </summary>
        public FileInfo File
        {
            get { return _finfo; }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get { return _path; }
        }

        /// <summary>
        /// サムネイル
        /// </summary>
        public Image Thumbnail
        {
            get { return _thumb; }
            set { _thumb = value; }
        }

        /// <summary>
        /// 処理中に発生したエラー
        /// </summary>
        public System.Exception Error
        {
            get { return _error; }
            set { _error = value; }
        }

        #endregion

        #region InnerMethods

        /// <summary>
        /// Called from Dispose(true). It only forwards to DisposeUnmanaged, which is empty, so both
        /// Dispose paths end in the same empty method.
        /// </summary>
        private void DisposeManaged()
        {
            DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
        }

        #endregion

        #region Constructors

        public PhotoFile(string src)
        {
            // FullName resolves a relative src, so FileName holds the absolute path; the file need
            // not exist at this point.
            _finfo = new FileInfo(src);
            _path = _finfo.FullName;
        }

        #endregion

        #region Methods(Static)

        /// <summary>
        /// ファイルの確認
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns></returns>
        public static bool Avail(string fileName)
        {
            FileInfo fi = null;

            fi = new FileInfo(fileName);
            // A missing file returns false before the extension is checked; photo.JPEG and
            // photo.jpg pass, photo.png does not.
            if (fi.Exists)
            {
                if (fi.Extension.ToLower().Equals(JPEG_FILE_EXT_STR) || fi.Extension.ToLower().Equals(JPG_FILE_EXT_STR))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 写真ファイルのリサイズ処理
        /// </summary>
        /// <param name="filename">ファイル名</param>
        /// <param name="tmpdir">リサイズ先のファイル場所</param>
        /// <returns></returns>
        public static string ResizeFile(string filename, string tmpdir)
        {
            byte[] buff;
            MemoryStream sw, workms;
            Image oimg;
            FileStream st;
            System.Drawing.Bitmap resize, resize2;
            string resultPath = null;
            byte[] fsBytes;
            MemoryStream ms = null;
            st = null;
            int length, readLen;
            System.Drawing.Bitmap image;
            string orgFileName = null;
            oimg = null;
            sw = null;
            fsBytes = null;
            resize2 = null;

            // Default result: when neither side is above 1024 px, the original path comes back and
            // no copy is written.
            resultPath = filename;
            ms = null;
            st = null;
            // 変換するファイル名を設定。
            orgFileName = Path.GetFileName(filename);
            // 元のビットマップの描画先とするImageオブジェクトを作成する。
            oimg = Image.FromFile(filename);
            // Image.FromFile keeps this image and its file open until the outer finally. Its size
            // picks the branch below, and its RawFormat is the format used for saving.
            int orgw = oimg.Width;
            int orgh = oimg.Height;

            try
            {
                sw = new MemoryStream();
                try
                {
                    // ファイルの内容をメモリに読み込む。
                    st = new FileStream(filename, FileMode.Open, FileAccess.Read);

                    // Copies the whole file into sw in 4096-byte chunks, so later decoding works
                    // from memory.
                    readLen = 4096;
                    fsBytes = new byte[readLen];

                    // バッファに読込み＋書込み
                    while ((length = st.Read(fsBytes, 0, readLen)) > 0)
                    {
                        sw.Write(fsBytes, 0, length);
                    }
                }
                finally
                {
                    try
                    {
                        st.Close();
                    }

                    catch (Exception __e)
                    {
                        st = null;
                    }
                }

                //--1024を超えている場合のみリサイズする
                if ((orgw > 1024) || (orgh > 1024))
                {
                    // Rewinds the stream, because the copy loop left the position at the end of
                    // the data.
                    sw.Position = 0;
                    image = Image.FromStream(sw) as Bitmap;

                    // 指定サイズに、ビットマップのリサイズ
                    resize = ResizeBitmap(image, orgw, orgh);
                    // The decoded image is no longer needed once ResizeBitmap has drawn it and
                    // copied its property items.
                    image.Dispose();
                    // 保存用の出力ストリームを作成する。
                    //出力ファイル名のデータがあれば、出力ファイル名を設定
                    //なければ、入力ファイル名から任意の名前（末尾に１足したファイル）を作る（1028まで）
                    sw = new MemoryStream();
                    // Encodes the resized bitmap into a fresh stream, in the source file's own
                    // format.
                    resize.Save(sw, oimg.RawFormat);
                    resize.Dispose();

                    // Chooses a name in tmpdir that no existing file has, so the source is not
                    // overwritten even when tmpdir is its own folder.
                    resultPath = RenameFilename(orgFileName, tmpdir);

                    workms = new MemoryStream();

                    length = 4096;
                    buff = new byte[length];
                    // 先頭20バイトを読み込む
                    sw.Position = 0;
                    // Reads at most 20 bytes from the start of the encoded data, so the two bytes
                    // after the first two can be inspected.
                    readLen = sw.Read(buff, 0, 20);
                    // When bytes 2 and 3 are 255 and 224, only bytes 0–1 are kept and bytes 2–19
                    // are dropped; otherwise all bytes read are copied on.
                    if (buff[2] != 255 || buff[3] != 224)
                    {
                        workms.Write(buff, 0, readLen);
                    }
                    else
                    {
                        // APP0ヘッダ部分を削除
                        workms.Write(buff, 0, 2);
                    }
                    // バッファに読込み＋書込み
                    while ((readLen = sw.Read(buff, 0, length)) > 0)
                    {
                        // Appends the rest of the stream, after those first 20 bytes, unchanged.
                        workms.Write(buff, 0, readLen);
                    }

                    // Rewinds so the edited bytes decode from the start; the image is decoded once
                    // more so it can be written to disk.
                    workms.Position = 0;
                    resize2 = Image.FromStream(workms) as Bitmap;

                    // とりあえずリサイズしたファイル名として一時フォルダに保存。
                    resize2.Save(resultPath, oimg.RawFormat);
                    resize2.Dispose();
                    workms.Close();

                }
            }
            finally
            {
                // Runs whether resizing happened, was skipped or threw. It closes the memory
                // stream and releases the source image opened by FromFile.
                try
                {
                    // ストリームをクローズする。
                    sw.Close();
                }
                catch (Exception __e)
                {
                    sw = null;
                }
                oimg.Dispose();
            }

            // Either the input path or the path of the new copy in tmpdir.
            return resultPath;
        }

        /// <summary>
        /// 写真の準備: when rotate, an upright copy by the EXIF orientation; when limit is set, a copy
        /// that ResizeFile keeps within 1024 px; File then names the copy. Last the thumbnail.
        /// </summary>
        /// <param name="tmpdir">コピーの場所</param>
        /// <param name="rotate">EXIFの向きで回転</param>
        /// <param name="limit">0以外: 長い方を1024pxまで（ResizeFile）</param>
        public void Prepare(DirectoryInfo tmpdir, bool rotate, int limit)
        {
            // Rotation runs first, so a later resize works on the upright copy.
            if (rotate)
            {
                // using disposes the decoded image, and its hold on the file, before the resize
                // step opens the file again.
                using (Image image = Image.FromFile(_finfo.FullName))
                {
                    // Stays unrotated when there is no orientation tag, or when its value is
                    // anything other than 3, 6 or 8.
                    RotateFlipType turn = RotateFlipType.RotateNoneFlipNone;
                    foreach (System.Drawing.Imaging.PropertyItem pi in image.PropertyItems)
                    {
                        // 0x0112: Exif Orientation; 3, 6 and 8 are turned by 180, 90 and 270 degrees.
                        if (pi.Id == 0x0112 && pi.Value.Length >= 2)
                        {
                            // Read as Value[0] | (Value[1] << 8), since shift binds tighter than
                            // OR; the bytes 6, 0 give 6.
                            int orientation = pi.Value[0] | pi.Value[1] << 8;
                            turn = orientation == 3 ? RotateFlipType.Rotate180FlipNone
                                : orientation == 6 ? RotateFlipType.Rotate90FlipNone
                                : orientation == 8 ? RotateFlipType.Rotate270FlipNone : turn;
                        }
                    }
                    // Only a photo that needs turning gets a copy; otherwise _finfo still names
                    // the source.
                    if (turn != RotateFlipType.RotateNoneFlipNone)
                    {
                        string turned = RenameFilename(_finfo.Name, tmpdir.FullName);
                        image.RotateFlip(turn);
                        // The tag is removed so readers that honor it do not turn the
                        // already-turned pixels a second time.
                        image.RemovePropertyItem(0x0112);
                        // Saved as JPEG under a free name in tmpdir; from here on File names this
                        // copy.
                        image.Save(turned, System.Drawing.Imaging.ImageFormat.Jpeg);
                        _finfo = new FileInfo(turned);
                    }
                }
            }
            // Only a positive limit resizes, and its value is not used beyond that; the bound is
            // ResizeFile's fixed 1024 px. An image already within 1024 px keeps its path.
            if (limit > 0)
            {
                _finfo = new FileInfo(ResizeFile(_finfo.FullName, tmpdir.FullName));
            }
            using (Image image = Image.FromFile(_finfo.FullName))
            {
                // 縦横比を保って THUMB_WIDTH x THUMB_HEIGHT に収める
                double scale = Math.Min((double)THUMB_WIDTH / image.Width, (double)THUMB_HEIGHT / image.Height);
                // Example: 1024x682 gives scale min(0.15625, 0.176) = 0.15625 and a 160x106
                // thumbnail. Math.Max keeps each side at least 1 px for very long, thin images.
                _thumb = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
            }
        }

        /// <summary>
        /// Returns tmpdir/orgFileName if that name is free. Otherwise it tries a_2.jpg, a_3.jpg and
        /// so on up to a_1028.jpg, keeping the extension, and returns null when all of them exist.
        /// </summary>
        public static string RenameFilename(string orgFileName, string tmpdir)
        {
            string newPath = null;
            string orgName = null;
            int i = 1;

            FileInfo fi = null;
            FileInfo fi2 = null;

            newPath = Path.Combine(tmpdir, orgFileName);
            fi2 = new FileInfo(newPath);

            while (fi2.Exists)
            {
                i++;
                if (i > 1028)
                {
                    newPath = null;
                    break;
                }
                fi = new FileInfo(orgFileName);
                orgName = fi.Name;
                // Strips the extension from the name; fi.Name has already dropped any folder part
                // of orgFileName.
                orgName = orgName.Substring(0, orgName.Length - fi.Extension.Length);
                newPath = Path.Combine(tmpdir, orgName + "_" + i + fi.Extension);
                fi2 = new FileInfo(newPath);
            }

            return newPath;
        }
        #endregion

        #region ビットマップの画像をリサイズ

        #region ResizeBitmap

        /// <summary>
        /// 指定サイズ以上であれば、長い方のサイズを基準に小さく変更
        /// </summary>
        /// <param name="image">OrgImage</param>
        /// <param name="orgw">OrgWidth</param>
        /// <param name="orgh">OrgHeight</param>
        /// <returns>ResizeImage</returns>
        private static Bitmap ResizeBitmap(Bitmap image, int orgw, int orgh)
        {
            System.Drawing.Bitmap bitmap = null;
            System.Drawing.Graphics graph = null;
            // No size check is made here, so any image is scaled to a longer side of 1024;
            // ResizeFile calls this only when a side exceeds 1024.
            int nw, nh;
            System.Drawing.Imaging.PropertyItem pi;
            pi = null;

            // リサイズ
            if (orgw < orgh)
            {
                //横が短い
                nw = orgw * 1024 / orgh;
                nh = 1024;
            }
            else
            {
                // Landscape or square input: the width becomes 1024 and the height follows by
                // integer division. For example, 3000x2000 gives 1024x682, and the portrait branch
                // turns 2000x3000 into 682x1024.
                nw = 1024;
                nh = orgh * 1024 / orgw;
            }

            // A new bitmap at the target size; the source is drawn scaled onto it in a single
            // call.
            bitmap = new System.Drawing.Bitmap(nw, nh);
            graph = System.Drawing.Graphics.FromImage(bitmap);
            graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            graph.DrawImage(image, 0, 0, nw, nh);
            graph.Dispose();

            //Exifの書き換え
            for (int i = 0; i < image.PropertyItems.Length; i++)
            {
                // Each source property item is copied to the new bitmap; only the two EXIF size
                // tags are edited first.
                pi = image.PropertyItems[i];
                if (pi.Id == 0xa002)
                {
                    //Exif
                    pi.Value[0] = (byte)(nw % 256);
                    // The new width is written as 4 little-endian bytes, so 1024 gives 0, 4, 0, 0.
                    pi.Value[1] = (byte)(nw / 256);
                    pi.Value[2] = (byte)(nw / 65536);
                    pi.Value[3] = (byte)(nw / 16777216);
                }
                if (pi.Id == 0xa003)
                {
                    //Exif
                    pi.Value[0] = (byte)(nh % 256);
                    // The height is written the same way, so 682 gives 170, 2, 0, 0.
                    pi.Value[1] = (byte)(nh / 256);
                    pi.Value[2] = (byte)(nh / 65536);
                    pi.Value[3] = (byte)(nh / 16777216);
                }
                // Called for every item, edited or not, so the copy carries all of the source's
                // property items.
                bitmap.SetPropertyItem(pi);
            }
            return bitmap;
        }
        #endregion
        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// オブジェクトの破棄
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Both branches end in the empty DisposeUnmanaged, because DisposeManaged only
            // forwards to it.
            if (disposing)
                DisposeManaged();
            else
                DisposeUnmanaged();
        }

        public void Dispose()
        {
            // No finalizer is declared here, so SuppressFinalize only matters for a subclass that
            // adds one.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    };
}
