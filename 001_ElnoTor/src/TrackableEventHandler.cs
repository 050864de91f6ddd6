/*
 * Shows or hides this image target's child renderers and colliders as Vuforia reports tracking
 * found or lost, and drives a child VideoPlaybackBehaviour alongside. When the target is found, an
 * auto-play video that is paused, ready, stopped or at its end starts again, after any other
 * playing video in the scene is paused. When tracking is lost, Update counts the time since, and
 * once more than 0.3 seconds have passed it pauses a playing child video. While StaticValue.isLock
 * is set, the ImageTargetBehaviour is switched off and content stays as it is. When the lock
 * clears, content is hidden and the target is switched on again.
 */
using System.Linq;
using Vuforia;
using UnityEngine;

public class TrackableEventHandler : MonoBehaviour,
                                     ITrackableEventHandler
{
	#region PRIVATE_MEMBER_VARIABLES
 
	private TrackableBehaviour mTrackableBehaviour;
    /// <summary>
    /// Stays false until the first find, so the hide that Start performs never leads to a video
    /// pause.
    /// </summary>
    private bool mHasBeenFound = false;
    /// <summary>
    /// Set on each loss and cleared once the delayed pause has run, so the pause happens at most
    /// once per loss.
    /// </summary>
    private bool mLostTracking = false;
    /// <summary>
    /// Reset to zero on loss and grown by deltaTime in Update; at 60 fps it passes 0.3 after about
    /// 19 frames.
    /// </summary>
    private float mSecondsSinceLost = 0;
    private ImageTargetBehaviour mImageTargetBehaviour;
    /// <summary>
    /// 本地
    /// </summary>
    public bool isFoundPlayHead = true;

    #endregion // PRIVATE_MEMBER_VARIABLES

    #region UNTIY_MONOBEHAVIOUR_METHODS
    
    void Start()
	{
		mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();

        if(mTrackableBehaviour)
		{
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }

		// Hides all children at start, so nothing is visible until the first DETECTED, TRACKED or
		// EXTENDED_TRACKED status arrives.
		OnTrackingLost();
	}

    void Update()
    {
        // While locked, disabling the ImageTargetBehaviour stops tracking, and OnTrackingLost
        // skips hiding, so shown content stays frozen.
        if (StaticValue.isLock)
        {
            if (this.mImageTargetBehaviour && this.mImageTargetBehaviour.enabled)
            {
                this.mImageTargetBehaviour.enabled = false;
            }
        }
        else if (this.mImageTargetBehaviour && !this.mImageTargetBehaviour.enabled)
        {
            // Content is hidden before tracking resumes, so it reappears only on a fresh find.
            OnTrackingLost();
            this.mImageTargetBehaviour.enabled = true;
        }

        if (mHasBeenFound  && mLostTracking)
        {

            // The check runs before deltaTime is added, so the pause waits for the frame after the
            // count first exceeds 0.3.
            if (mSecondsSinceLost > 0.3f)
            {
                VideoPlaybackBehaviour video = GetComponentInChildren<VideoPlaybackBehaviour>();
                if (video != null && video.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
                {
                    video.VideoPlayer.Pause();
                }

                mLostTracking = false;
            }

            mSecondsSinceLost += Time.deltaTime;
        }
    }

    #endregion // UNTIY_MONOBEHAVIOUR_METHODS




    #region PUBLIC_METHODS


	public void OnTrackableStateChanged(
									TrackableBehaviour.Status previousStatus,
									TrackableBehaviour.Status newStatus)
	{
        // Any other status, such as NO_POSE, counts as lost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
	}


	

    #endregion // PUBLIC_METHODS

    #region PRIVATE_METHODS

    private void OnTrackingFound()
	{
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();

		// Enable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = true;
		}

		// Enable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = true;
		}

		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");

		// Check if any video components are attached to this object
		VideoPlaybackBehaviour video = GetComponentInChildren<VideoPlaybackBehaviour>();
		// Only auto-play videos whose player can render to a texture are started here; other
		// videos are left alone.
		if (video != null && video.AutoPlay && video.VideoPlayer.IsPlayableOnTexture())
		{
			// Acquire the current status of the video player
			VideoPlayerHelper.MediaState state = video.VideoPlayer.GetStatus();

			// Check if the video has already been loaded and is paused or if we
			// were playing it in full screen mode
			if (state == VideoPlayerHelper.MediaState.PAUSED
				|| state == VideoPlayerHelper.MediaState.READY
				|| state == VideoPlayerHelper.MediaState.STOPPED)
			{
				// Pause other videos before starting a different one						
				PauseOtherVideos(video);

				// Resume the video from the last saved position
			    video.VideoPlayer.Play(false, isFoundPlayHead ? 0 : video.VideoPlayer.GetCurrentPosition());
			}
			else if (state == VideoPlayerHelper.MediaState.REACHED_END)
			{
				// Restart from beginning
				PauseOtherVideos(video);
				// Play the video from 0 sec
				video.VideoPlayer.Play(false, 0);
			}
		}

        // Set the state variables
        mHasBeenFound = true;
        mLostTracking = false;
    }

    /// <summary>
    /// While locked, nothing is hidden and the lost timer is not started.
    /// </summary>
    private void OnTrackingLost()
	{
        if (!StaticValue.isLock)
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
            Collider[] colliderComponents = GetComponentsInChildren<Collider>();

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");

            mLostTracking = true;
            mSecondsSinceLost = 0;
        }
    }

	#endregion //PRIVATE_METHODS
    public void play()
    {

        VideoPlaybackBehaviour video = GetComponentInChildren<VideoPlaybackBehaviour>();
        // Resumes from the player's current position, unlike a find with isFoundPlayHead set,
        // which starts at 0.
        video.VideoPlayer.Play(false, video.VideoPlayer.GetCurrentPosition());

    }

    public void stop()
    {

        VideoPlaybackBehaviour video = GetComponentInChildren<VideoPlaybackBehaviour>();
        video.VideoPlayer.Pause();
    }


    private void PauseOtherVideos(VideoPlaybackBehaviour currentVideo)
    {
        // Searches every active VideoPlaybackBehaviour in the scene, not just this object's
        // children.
        VideoPlaybackBehaviour[] videos = (VideoPlaybackBehaviour[])
                                    FindObjectsOfType(typeof(VideoPlaybackBehaviour));
        foreach (VideoPlaybackBehaviour video in videos)
        {
            if (video != currentVideo && video.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
            {

                video.VideoPlayer.Pause();
            }
        }
    }
}
