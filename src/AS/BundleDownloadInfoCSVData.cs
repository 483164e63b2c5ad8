/*
 * Maps a CSV table's index column to an asset bundle name.
 */
namespace AS
{
	public class BundleDownloadInfoCSVData
	{
		[CSVColumn("index", true)]
		public int Index { get; private set; }
		[CSVColumn("assetBundleName")]
		public string DownloadBundleName { get; private set; }
	}
}
