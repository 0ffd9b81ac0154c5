/*
 * Keeps a server-provided XML list of resource files and brings the local copies in the documents
 * folder up to date. Initialize or IsExistListFile sets the local list path and loads any saved
 * list. getResList fetches a fresh list through WebAPI, saves it to that path and parses it with
 * Deserialize. CheckAndBuildDownloadFiles compares each listed file on disk against its MD5 and
 * fills mDownloadList and the counters; getResourceDownload then fetches those files one at a
 * time, possibly in numbered parts, and unzips them when needed. All state is static, and the rate
 * and length properties read the shared counters to show progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
    //asset bundle list
    public class Resource : ManagerBase<Resource> {
        /// <summary>
        /// Raw XML text of the list, taken from disk or from the last download response;
        /// Deserialize parses this string.
        /// </summary>
        private static string resListData = string.Empty;
        private static string resList2File = string.Empty;
        /// <summary>
        /// Full path of the saved list in the documents folder. It stays empty until Initialize or
        /// IsExistListFile runs, and getResList writes the downloaded list to this path.
        /// </summary>
        public static string resList2FileFullpath = string.Empty;
        private static string resAppVer = string.Empty;
        private static int resVer = 0;
        private static int resOSType = 0;
        private static List<string> resGrouplist = new List<string>();
        /// <summary>
        /// Parsed entries, rebuilt by Deserialize on every load, in the order of the file elements
        /// in the XML.
        /// </summary>
        private static List<ResourceFile> resList2Lists = new List<ResourceFile>();
        /// <summary>
        /// Number of listed files present on disk. CheckAndBuildDownloadFiles sets it, and each
        /// successful download raises it by one.
        /// </summary>
        private static int pResListDLCount = 0;
        /// <summary>
        /// Total parts to fetch. Each queued file adds its version when positive, otherwise 1, so
        /// versions 4, 0 and 1 give 6. mNowCount counts the parts fetched against this total.
        /// </summary>
        private static int mDownloadListCount = 0;
        private static int mNowCount = 0;
        /// <summary>
        /// Sum of the sizes of files in the requested groups. mNowLength starts at the size of
        /// files that already match their hash and grows by the length of each received part.
        /// </summary>
        private static long mTotalLength = 0;
        private static long mNowLength = 0;
        /// <summary>
        /// True only while getResourceDownloadCoroutine walks the queue, so ResFileSize reports 0
        /// during the hash check.
        /// </summary>
        private static bool isNowDownloading = false;
        /// <summary>
        /// Queue of files to fetch; null means it has not been built. getResourceDownloadCoroutine
        /// builds it when null and clears it when done, so a caller can build it beforehand with
        /// CheckAndBuildDownloadFiles.
        /// </summary>
        public static List<ResourceFile> mDownloadList;

        public static string ResList{
            get {return resListData;}
        }

        public static string ResList2File {
            get {return resList2File;}
        }

        public static string AppVer {
            get {return resAppVer;}
        }
            
        public static int Ver {
            get{return resVer;}
        }
        
        public static int OSType {
            get{return resOSType;}
        }
            
        public static List<string> GroupList {
            get{return resGrouplist;}
        }

        public static List<ResourceFile> Lists {
            get{return resList2Lists;}
        }

        public static int ResListCount {
            get{return pResListDLCount;}
        }

        public static double ResListRate {
            // Share of all listed files present locally; 30 of 40 gives 0.75.
            get{return (double)pResListDLCount / (double)resList2Lists.Count;}
        }

        public static int ResFileCount {
            get{return mDownloadListCount;}
        }
            
        public static int ResNowFileCount {
            get{return mNowCount;}
        }
            
        public static double ResFileRate {
            // Progress counted in parts; 3 of 6 parts gives 0.5.
            get{return (double)mNowCount / (double)mDownloadListCount;}
        }
        
        public static long ResFileLength {
            get{return mTotalLength;}
        }
        
        public static long ResFileNowLength {
            get{return mNowLength;}
        }
        
        public static double ResFileSize {
			get {
				// Progress counted in bytes; 5,000,000 of 20,000,000 gives 0.25. Files that
				// already passed the hash check count toward the numerator from the start.
				if (!isNowDownloading) return 0.0f;
				return (double)mNowLength / (double)mTotalLength;
			}
        }

        public Resource() {
        }
        
        /// <summary>
        /// The coroutine runs on the caller's MonoBehaviour, so it stops if that object is
        /// destroyed or deactivated.
        /// </summary>
        public static void getResList(MonoBehaviour sender) {
            sender.StartCoroutine(getResListCoroutine(sender));
        }
        
        /// <summary>
        /// Clears the flag before the coroutine starts so ResFileSize reads 0 until the queue is
        /// ready; a null groups means every group.
        /// </summary>
        public static void getResourceDownload(MonoBehaviour sender, string[] groups=null) {
            isNowDownloading = false;
            sender.StartCoroutine(getResourceDownloadCoroutine(sender, groups));
        }
        
        static IEnumerator getResListCoroutine(MonoBehaviour sender) {
            PreCoroutine();

            // Asks WebAPI for the list file URL and polls once per frame. Error code 990103
            // repeats the request at once; any other outcome ends the loop.
            while (true) {
				WebAPI.getResListFileURL(sender);
                while (!WebAPI.isDone()) yield return null;

                if (WebAPI.isError() && WebAPI.getErrorCode() == 990103) {
                    continue;
                }
                break;
            }
            
            // On success, the response key resListFileURL holds the list's URL. The list is
            // fetched and written to resList2FileFullpath, then its text is read from the same
            // response and parsed before PostCoroutine runs. On failure, PostCoroutine runs at
            // once and the old list stays in place.
            if (WebAPI.isError() == false) {
                NextCoroutine(delegate {

                    resList2File = WebAPI.getResponseKeyString("resListFileURL");
                    Debug.Log( resList2File );
                    Debug.Log( resList2FileFullpath );

                    sender.StartCoroutine( getDownloadFileCoroutine(sender, resList2File, resList2FileFullpath, delegate {
                        resListData = WebAPI.RespMessage;
                        Deserialize();
                        PostCoroutine();
                    }) );
                });
            }
            else {
                PostCoroutine();
            }
        }
        
        static IEnumerator getResourceDownloadCoroutine(MonoBehaviour sender, string[] groups=null) {
            string savePath;
            string dn;
            string fn;
            string fileUrl;
            bool flag;
            int r_num;

            PreCoroutine();
            
            savePath = Common.DocumentsPath;

            isNowDownloading = false;
            // The queue is built for the given groups only when none is waiting; a queue built
            // earlier is used as it is and groups is ignored.
            if (mDownloadList == null) {
                yield return sender.StartCoroutine(CheckAndBuildDownloadFiles(groups, null));
            }

            isNowDownloading = true;

            // Part URLs come from the list URL: everything before /resList is kept, /resFile is
            // added, and then each entry name is appended.
            fileUrl = Resource.ResList2File.Substring( 0, Resource.ResList2File.IndexOf("/resList") ) + "/resFile";

            for (int i = 0; i < mDownloadList.Count; i++) {
                // Name to path mapping, the same as in CheckAndBuildDownloadFiles: for
                // ui.images.atlas.png.gz the directory is images and the target is
                // savePath/images/atlas.png, because the leading segment is the group and is
                // dropped.
                fn = Path.GetFileName( mDownloadList[i].name );

                fn = fn.Remove(0, fn.IndexOf(".") + 1);
                dn = fn.Substring(0, fn.IndexOf("."));
				if (fn.IndexOf (".gz")>0) {
					fn = fn.Remove(fn.IndexOf (".gz",3) );
					Debug.Log("gz1:"+fn);
				}
                fn = savePath + "/" + dn + "/" + fn.Remove(0, fn.IndexOf(".") + 1);

                // The subdirectory must exist before the download truncates the target file inside
                // it.
                if (Directory.Exists(savePath + "/" + dn) == false) {
					Debug.Log ("CreateDirectory:"+savePath + "/" + dn );
                    Directory.CreateDirectory(savePath + "/" + dn);
					Debug.Log ("CreateDirectory:ok " );
                }


                // Either callback sets flag and ends the wait below, so files are fetched strictly
                // one after another; r_num records a failure.
                flag = false;
                r_num = 0; //0:OK,1:NG
                sender.StartCoroutine(getDownloadFileCoroutine2(sender, fileUrl + mDownloadList[i].name, mDownloadList[i].version, fn, delegate {

                    if (File.Exists(fn)) {

						// A gzip entry arrives compressed and is inflated in place, so the saved
						// file holds the decompressed bytes.
						if (mDownloadList[i].name.IndexOf(".gz")>0) {
							Debug.Log("gz3:"+fn);
							byte[] readbuff = File.ReadAllBytes(fn);
							byte[] getbuff = Ionic.Zlib.GZipStream.UncompressBuffer(readbuff);
							File.WriteAllBytes(fn,getbuff);
						}

                        pResListDLCount ++;
                        flag = true;
                    }
                    else {
						Debug.Log (" download file not found:"+fn);
					}
                    
                }, delegate {
                    flag = true;
                    r_num = 1;
					Debug.Log ("download:["+(i+1)+"/"+mDownloadList.Count+"]" + fn + " error");
                }) );
                
                while (flag == false) yield return null;
                
                // The first failed file ends the loop, and the files after it are not fetched.
                if (r_num == 1) {
                    break;
                }
            }

            // The queue is dropped after success or failure alike, so the next call rebuilds it by
            // hashing the files on disk again.
            PostCoroutine();
            mDownloadList = null;

        }

		/// <summary>
		/// Fetches one URL in a single request and writes the whole response to savefile, replacing
		/// its earlier content. exError runs on a request error. exnext runs after the write, even
		/// when the write threw and WebAPI's error was set to 9.
		/// </summary>
		static IEnumerator getDownloadFileCoroutine(MonoBehaviour sender, string downloadUrl, string savefile, Action exnext=null, Action exError=null) {

			PreCoroutine();
			Debug.Log ("getDownloadFileCoroutine:begin "+ downloadUrl);
			WebAPI.getDownloadFile(sender,downloadUrl);
			
			while (!WebAPI.isDone()) { yield return null;}
			
			if (WebAPI.isError()) {
				if (exError != null) {
					exError ();
				}
			}
			else
			{
                NextCoroutine(delegate {
					Debug.Log(" download ok");
					using (FileStream w = new FileStream ( savefile, FileMode.Create, FileAccess.Write)) {
						try{
							w.Write(WebAPI.RespMessageBytes, 0, WebAPI.RespMessageBytes.Length);
							Debug.Log(" filestreeam write ok ["+WebAPI.RespMessageBytes.Length+"]");
						} catch (Exception e){
							Debug.Log(e.ToString());
							WebAPI.setError(9);
						}
					}
					if (exnext != null) {
						exnext ();
					}
					
				},exError);
				Debug.Log ("getDownloadFileCoroutine:end");
			}
		}

		/// <summary>
		/// Fetches a file that may be split into partsNum pieces. When partsNum exceeds 1, the
		/// piece URLs append .part0001, .part0002 and so on, and each piece is appended to savefile
		/// in order. The file is emptied first. A failed request calls exError and stops, so exnext
		/// runs only after every part succeeds. A partsNum of 0 or less skips the loop, which
		/// leaves an empty file, and exnext still runs.
		/// </summary>
		static IEnumerator getDownloadFileCoroutine2(MonoBehaviour sender, string downloadUrl, int partsNum, string savefile, Action exnext=null, Action exError=null) {

			PreCoroutine();
			Debug.Log ("getDownloadFileCoroutine2:begin");

			FileStream w1 = new FileStream(savefile, FileMode.Create, FileAccess.Write);
            w1.Dispose();

			for (int i=0; i<partsNum; i++) {

                if (partsNum > 1) {
                    Debug.Log(" dowload " + downloadUrl + string.Format(".part{0:D4}", (i+1)) );
                    WebAPI.getDownloadFile(sender, downloadUrl + string.Format(".part{0:D4}", (i+1)));
                }
                else {
                    Debug.Log(" dowload " + downloadUrl );
                    WebAPI.getDownloadFile(sender, downloadUrl);
                }

				while (!WebAPI.isDone()) { yield return null;}
				
				if (WebAPI.isError()) {
					if (exError != null) {
						exError ();
					}
					
					yield break;
				}
				else
				{
					Debug.Log(" download ok ["+(i+1)+"/"+partsNum+"]");
                    NextCoroutine(delegate {

                        // Each appended part raises the part and byte counters that ResFileRate
                        // and ResFileSize read.
                        mNowCount ++;
                        mNowLength += WebAPI.RespMessageBytes.Length;

                        FileStream w = w1 = new FileStream(savefile, FileMode.Append, FileAccess.Write);
						try{

								 // decrypt
                                if (partsNum > 1 && i == 0) {
                                    // For multi-part files, every byte of the first part after
                                    // index 0 is XORed with byte 0; a byte 0 of 0x5A turns 0x5B
                                    // into 0x01. Byte 0 itself is written unchanged, and so are
                                    // all later parts.
                                    for (int n=1; n<WebAPI.RespMessageBytes.Length; n++) {
                                        WebAPI.RespMessageBytes[n] = (byte)(WebAPI.RespMessageBytes[n] ^ WebAPI.RespMessageBytes[0]);
                                    }
                                }

							try{
								w.Write(WebAPI.RespMessageBytes, 0, WebAPI.RespMessageBytes.Length);
								Debug.Log(" filestreeam write ok ["+WebAPI.RespMessageBytes.Length+"]");
							} catch (Exception e){
								Debug.Log(e.ToString());
								WebAPI.setError(9);
							}
						} finally {
							if (w!=null) ((IDisposable)w).Dispose();
						}

						
					},exError);

				}

            }

			if (exnext != null) {
				exnext ();
			}

            Debug.Log("getDownloadFileCoroutine2:end ");
		}


        /// <summary>
        /// Decides which listed files need fetching and resets every progress counter. A file in
        /// the requested groups (all groups when groups is null) is queued when it is missing, or
        /// when the MD5 of its bytes differs from the entry's localPath. Its size always adds to
        /// mTotalLength, and when the file is not queued it also adds to mNowLength. callback
        /// receives the bytes still to fetch: 20,000,000 total with 15,000,000 already valid gives
        /// 5,000,000.
        /// </summary>
        public static IEnumerator CheckAndBuildDownloadFiles(string[] groups, Action<long> callback) {
            string savePath;
            string group;
            string dn;
            string fn;
            byte[] filedata;
            string hash;
            bool resFlag;

            savePath = Common.DocumentsPath;

            pResListDLCount = 0;
            mDownloadListCount = 0;
            mNowCount = 0;
            mTotalLength = 0;
            mNowLength = 0;
            
            mDownloadList = new List<ResourceFile>();
            for (int i = 0; i < resList2Lists.Count; i++) {
                fn = Path.GetFileName( resList2Lists[i].name );
                // The group is the part of the name before the first dot, such as ui in
                // ui.images.atlas.png.
                group = fn.Substring( 0, fn.IndexOf(".") );

                fn = fn.Remove(0, fn.IndexOf(".") + 1);
                dn = fn.Substring(0, fn.IndexOf("."));

				if (fn.IndexOf (".gz")>0) {
					fn = fn.Remove(fn.IndexOf (".gz",3) );

					Debug.Log("gz2:"+fn);
				}
                fn = savePath + "/" + dn + "/" + fn.Remove(0, fn.IndexOf(".") + 1);

				Debug.Log ("group:"+ group + " path:" + dn + " file:"+Path.GetFileName(fn));
                resFlag = false;

                if (groups == null || Array.IndexOf(groups, group) >= 0) {
                    if (File.Exists(fn) == false) {
                        resFlag = true;
                    }
                    else {
                        filedata = File.ReadAllBytes(fn);
                        hash = Encryption.MD5Encode(filedata);

                        // Yields one frame after each hash so that checking many large files is
                        // spread across frames.
                        yield return null;

                        if (resList2Lists[i].localPath != hash) {
                            resFlag = true;

						Debug.Log ("hash check error ["+fn+"]:"+resList2Lists[i].localPath+"/"+hash);
						}

                    }

                    mTotalLength += resList2Lists[i].size;
                    if (resFlag == false) {
                        mNowLength += resList2Lists[i].size;
                    }
                }

                if (resFlag) {
                    mDownloadList.Add(resList2Lists[i]);
                    // version is the part count; an entry with 0 still counts as one part.
                    if (resList2Lists [i].version > 0) {
					mDownloadListCount += resList2Lists [i].version;
				} else {
					mDownloadListCount ++;
				}

                }
                
                // Counted whatever the group or the hash result.
                if (File.Exists(fn)) {
                    pResListDLCount ++;
                }
            }

            Debug.Log ("mDownloadListCount:" + mDownloadListCount + " " +mNowLength+" / "+mTotalLength);

			if (callback != null) {
				callback ((long)mTotalLength - (long)mNowLength);
			}

        }
        
        /// <summary>
        /// Parses resListData into resList2Lists and the version fields. The root needs appversion,
        /// resversion and ostype, the last two as integers. Each child of files needs url, length,
        /// time and hash, and an optional gzip element replaces hash. A bad number or a missing
        /// required element throws, and by then the list has already been cleared.
        /// </summary>
        static void Deserialize() {
            resList2Lists.Clear();
            
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the list are not fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(resListData);

            XmlElement rootNode = xmlDocument.DocumentElement;
            resAppVer = rootNode.GetAttribute("appversion");
            resVer = int.Parse(rootNode.GetAttribute("resversion"));
            resOSType = int.Parse(rootNode.GetAttribute("ostype"));

            XmlNodeList xnList;
            xnList = rootNode.SelectSingleNode("files").ChildNodes; 
            foreach (XmlNode xn in xnList) {
                string url = xn.SelectSingleNode("url").InnerText;
				string ps = "0";
				string pn = "1";
				// The defaults are partsize 0 and partnum 1; once url has any attribute, both
				// partsize and partnum must be present.
				if (xn.SelectSingleNode("url").Attributes.Count > 0) {
                    ps = xn.SelectSingleNode("url").Attributes["partsize"].Value.ToString(); 
					pn = xn.SelectSingleNode("url").Attributes["partnum"].Value.ToString(); 
				}

                long length = long.Parse( xn.SelectSingleNode("length").InnerText );
                long time = long.Parse( xn.SelectSingleNode("time").InnerText );
                string hash = xn.SelectSingleNode("hash").InnerText;
                if( xn.SelectSingleNode("gzip") != null){
                    hash = xn.SelectSingleNode("gzip").InnerText; 
                }
                
                resList2Lists.Add(new ResourceFile(url, length, time, hash, int.Parse(ps) , int.Parse(pn)));
            }
        }

        //list is available?
        public static bool IsExistListFile() {
            string savefile;
            string pound;
            
            pound = Common.DocumentsPath;
            savefile = "bundle.lst";
            
            resList2FileFullpath = pound + "/" + savefile;
            
            // Returns true only when the list file exists, and in that case it has also reloaded
            // and parsed the file.
            if (File.Exists(resList2FileFullpath)) {
                    resListData = File.ReadAllText(resList2FileFullpath);
                    Deserialize();
                return true;
            }
            else return false;
        }

        //get resource version
        public static int GetVersion() {
            // -1 means no saved list; otherwise the result is the resversion read from the file
            // just loaded.
            if (IsExistListFile())
                return resVer;
            return -1;
        }

        /// <summary>
        /// Must run before getResList so the list has a save path. It creates the documents folder
        /// if absent and loads any saved list, leaving the list empty otherwise.
        /// </summary>
        public static void Initialize() {

            string pound;
            string savefile;

            pound = Common.DocumentsPath;
            savefile = "bundle.lst";
            
            if (Directory.Exists (pound) == false) {
                    Directory.CreateDirectory (pound);
            }

            resList2FileFullpath = pound + "/" + savefile;

            if (File.Exists(resList2FileFullpath)) {
                resListData = File.ReadAllText(resList2FileFullpath);
                Deserialize();
            }
		}
    }

}
