using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vuforia;

/// <summary>
/// This MonoBehaviour implements the user defined target event handling.
/// It registers itself at the UserDefinedTargetBuildingBehaviour and is notified when new targets are built.
/// </summary>
public class UserDefinedTargetEventHandler : MonoBehaviour, IUserDefinedTargetEventHandler
{

    public ImageTargetBehaviour ImageTargetTemplate;
    /// <summary>
    /// Slot of the newest target in a dataset capped at five; counter 7 gives 1. Before the first
    /// target the counter is 0, and the C# remainder gives -1.
    /// </summary>
    public int IndexForMostRecentlyAddedTrackable { get { return (mTargetCounter - 1) % 5; } }

    ImageTargetBuilder.FrameQuality mFrameQuality = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;

    UserDefinedTargetBuildingBehaviour mTargetBuildingBehaviour;
    ObjectTracker mObjectTracker;
    DataSet mBuiltDataSet;
    private int mTargetCounter;
    UserDefinedTargetEventHandler mTargetHandler;

    #region PUBLIC_METHODS

    /// <summary>
    /// Initialize this event handler
    /// </summary>
    public void Init()
    {
        mTargetBuildingBehaviour = GetComponent<UserDefinedTargetBuildingBehaviour>();
        
        if (mTargetBuildingBehaviour)
        {
            mTargetBuildingBehaviour.RegisterEventHandler(this);
            Debug.Log("Registering to the events of IUserDefinedTargetEventHandler");
        }

    }
    
    void Start()
    {
        // Initialises the first handler found in the scene, which need not be this one.
        mTargetHandler = FindObjectOfType(typeof(UserDefinedTargetEventHandler)) as UserDefinedTargetEventHandler;
        mTargetHandler.Init();
    }

    #endregion // PUBLIC_METHODS
    
    
    #region IUserDefinedTargetEventHandler implementation

    /// <summary>
    /// Called when UserDefinedTargetBuildingBehaviour is ready
    /// </summary>
    public void OnInitialized()
    {
        // Dataset for user-made targets. It stays empty until OnNewTrackableSource adds to it.
        mObjectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (mObjectTracker != null)
        {
            // Create a new dataset
            mBuiltDataSet = mObjectTracker.CreateDataSet();
            mObjectTracker.ActivateDataSet(mBuiltDataSet);
        }
        
    }

    /// <summary>
    /// Update callback.
    /// </summary>
    public void OnFrameQualityChanged(ImageTargetBuilder.FrameQuality frameQuality)
    {
        mFrameQuality = frameQuality;

    }


    /// <summary>
    /// Called when the new target (in our case, an ImageTarget) has been created in Vuforia Target Manager
    /// This method creates an ImageTargetBehaviour below this object, which tracks and renders the newly created target.
    /// </summary>
    public void OnNewTrackableSource(TrackableSource trackableSource)
    {
        // Incremented before naming, so the first copy is named UserDefinedTarget-1.
        mTargetCounter++;

        // Deactivates the dataset first
        mObjectTracker.DeactivateDataSet(mBuiltDataSet);

        // The dataset was deactivated just above so trackables can be destroyed and created. It is
        // activated again below.
        if (mBuiltDataSet.HasReachedTrackableLimit() || (mBuiltDataSet.GetTrackables().Count() >= 5)) // Max is Five
        {
            IEnumerable<Trackable> trackables = mBuiltDataSet.GetTrackables();
            Trackable oldest = null;
            // Lowest ID is taken as the oldest. Removing it keeps room for the new target, so at
            // most five remain.
            foreach (Trackable trackable in trackables)
                if(oldest == null || trackable.ID < oldest.ID)
                    oldest = trackable;

            if(oldest != null)
            {
                Debug.Log("Destroying oldest trackable in UDT dataset: " + oldest.Name);
                mBuiltDataSet.Destroy(oldest, true);
            }
        }

        // Get predefined trackable and instantiate it
        ImageTargetBehaviour imageTargetCopy = (ImageTargetBehaviour)Instantiate(ImageTargetTemplate);
        imageTargetCopy.gameObject.name = "UserDefinedTarget-" + mTargetCounter;

        // Add the duplicated trackable to the data set and activate it
        mBuiltDataSet.CreateTrackable(trackableSource, imageTargetCopy.gameObject);

        // Activate the dataset again
        mObjectTracker.ActivateDataSet(mBuiltDataSet);

        // Extended tracking is reset with the tracker stopped, then the tracker starts again so
        // the reset applies to the new set of targets.
        StopExtendedTracking();
        mObjectTracker.Stop();  // stop the tracker so that we can reset extended tracking
        mObjectTracker.ResetExtendedTracking();   // resets all current ET instances
        mObjectTracker.Start();
    }

    #endregion // IUserDefinedTargetEventHandler implementation

    
    
    #region PUBLIC_METHODS

    public void BuildNewTarget()
    {
        // start the target creation
        string targetName = string.Format("{0}-{1}", ImageTargetTemplate.TrackableName, mTargetCounter);
        // Named from the counter before OnNewTrackableSource increments it, so the first build
        // uses suffix -0 while its copy is UserDefinedTarget-1.
        mTargetBuildingBehaviour.BuildNewTarget(targetName, ImageTargetTemplate.GetSize().x);
    }
    
    #endregion // PUBLIC_METHODS
    

    void StopExtendedTracking()
    {
        StateManager stateManager = TrackerManager.Instance.GetStateManager();
        
        // Stop and restart extended tracking for the last Trackable to take effect
        if (UDTUIEventHandler.ExtendedTrackingIsEnabled)
        {
            foreach (var tb in stateManager.GetTrackableBehaviours())
            {
                var iftb = tb as ImageTargetBehaviour;
                if (iftb != null)
                    iftb.ImageTarget.StopExtendedTracking();
            }

            var all = stateManager.GetTrackableBehaviours().ToList();
            // The index must be below the count of trackable behaviours, or the list indexing
            // throws.
            var newTrackable = all[IndexForMostRecentlyAddedTrackable] as ImageTargetBehaviour;
            if (newTrackable != null)
            {
                Debug.Log("ExtendedTracking enabled for " + newTrackable.name);
                newTrackable.ImageTarget.StartExtendedTracking();
            }
        }
    }
}
