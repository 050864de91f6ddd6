using System.IO;

namespace ElnoTor.SArTool
{
    /// <summary>
    /// Finds the files of a loaded Vuforia dataset.
    /// </summary>
    public class VuforiaDataSetReader
    {
        static readonly VuforiaDataSetReader instance = new VuforiaDataSetReader();

        public static VuforiaDataSetReader Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The config XML of the dataset at dataSetPath (the dataset's .xml beside its .dat).
        /// </summary>
        public string GetConfigFile(string dataSetPath)
        {
            return Path.ChangeExtension(dataSetPath, ".xml");
        }
    }
}
