/*
 * Holds fixed metadata for one resource file: values set once in the constructor and exposed only
 * through read-only properties.
 */
namespace SELDANOR {

	///リソースファイル
	public class ResourceFile {

		/// <summary>
		/// Stores the arguments as given, with no checks, so a null path or negative size is kept
		/// unchanged.
		/// </summary>
		public	ResourceFile( string name , long size , long availableDate , string localPath , int available, int version ) {

			mName = name;
			mSize = size;
			mAvailableDate = availableDate;
			mLocalPath = localPath;
			mAvailable = available;
			mVersion = version;
		}

		string mName;
		long mSize;
		long mAvailableDate;
		string mLocalPath;			///ローカルファイルへのパス
		/// <summary>
		/// Kept as an int, not a bool, and returned unchanged.
		/// </summary>
		int mAvailable;
		int	mVersion;

		public	string	name { get { return mName ; } }
		public	long	size { get { return mSize ; } }
		public	long	availableDate { get { return mAvailableDate ; } }
		public	string	localPath { get { return mLocalPath ; } }
		public	int		available {get{ return mAvailable ; } }
		public	int		version {get{ return mVersion ; } }
	};
}
