// Stand-in for the members of the project's Vuforia build that its framework's sensor calls: the
// object tracker's model import/update and dataset reset, and a trackable's name and scene object.
using System.IO;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public static class ElnoTorObjectTracker
    {
        /// <summary>The dataset at path (its .xml and .dat) can be used by the tracker.</summary>
        public static bool ImportModel(this ObjectTracker tracker, string path)
        {
            return File.Exists(Path.ChangeExtension(path, ".xml")) && File.Exists(Path.ChangeExtension(path, ".dat"));
        }

        /// <summary>Starts tracking the dataset's targets; true once it is active.</summary>
        public static bool UpdateModel(this ObjectTracker tracker, DataSet dataSet, string uri)
        {
            return tracker.ActivateDataSet(dataSet) && tracker.GetActiveDataSets().Contains(dataSet);
        }

        /// <summary>Stops tracking every dataset.</summary>
        public static void ResetDataSets(this ObjectTracker tracker)
        {
            foreach (DataSet d in tracker.GetActiveDataSets()) tracker.DeactivateDataSet(d);
        }

        extension(Trackable trackable)
        {
            public string name { get { return trackable.Name; } }

            /// <summary>The scene object that tracks this target.</summary>
            public GameObject gameObject
            {
                get
                {
                    TrackableBehaviour b = TrackableBehaviour.all.FirstOrDefault(t => t != null && t.Trackable == trackable);
                    return b == null ? null : b.gameObject;
                }
            }
        }
    }
}
