using System.Linq;
using ElnoTor.Sensor;
using UnityEngine;
using Vuforia;

namespace General.Sensor
{
    /// <summary>
    /// The other half of VuforiaSensor: the meta data of each loaded target, and the config node
    /// read back from a loaded dataset's XML.
    /// </summary>
    public partial class VuforiaSensor
    {
        /// <summary>
        /// Meta data of the target imageName of the dataset at dataSetPath: "Id" is the id set for
        /// that image in the config nodes (the image name when none is set), "ImageName" and
        /// "DataSet" tell the target; Image is the target's track.
        /// </summary>
        SArMetaInf getMetaInfo(string imageName, string dataSetPath)
        {
            var meta = new SArMetaInf();
            var imageNode = node.Select(o => o.Node(imageName)).FirstOrDefault(o => o != null);
            meta.Add("Id", imageNode != null && !string.IsNullOrEmpty(imageNode.Id) ? imageNode.Id : imageName);
            meta.Add("ImageName", imageName);
            meta.Add("DataSet", dataSetPath);
            meta.Image = FindObjectsOfType<VuforiaImageBehavior>().FirstOrDefault(o => o.Data == null && o.GetComponent<TrackableBehaviour>().TrackableName == imageName);
            return meta;
        }

        public partial class VuforiaConfigNode
        {
            /// <summary>
            /// Fills this node from a dataset XML: its path.
            /// </summary>
            public void LoadXML(string path)
            {
                dataSetUri = path;
            }
        }
    }
}
