/*
 * Turns one-finger drags, long-press drags and two-finger pinches from FingerGestures events into
 * rotation, movement and scaling of this object, then lets Update carry on the last motion and
 * slow it to a stop. OnFingerDown decides whether the press hit this object and whether two
 * fingers are down. A long press on the object arms dragging, which moves the object instead of
 * rotating it. The fields x and y hold the last finger position and are read and moved forward by
 * both the rotate and drag handlers. Each rotate or scale step also stores a per-frame speed that
 * Update eases toward zero over smoothTime seconds.
 */
using UnityEngine;

public class FingerEvent : MonoBehaviour
{
    /// <summary>
    /// Screen position of the finger at the last applied step, so each move applies only the change
    /// since then; OnFingerMoveBegin seeds it.
    /// </summary>
    private float x;
    private float y;
	
    /// <summary>
    /// Finger spacing at the last applied pinch step; it is reset after each scale so the zoom
    /// factor stays incremental.
    /// </summary>
    private float distanceY;
    private Vector3 localScale;
    
    /// <summary>
    /// True only when the latest press's raycast first hit a collider with the same name as this
    /// GameObject.
    /// </summary>
    private bool clickObject;
    private bool pinch;
    /// <summary>
    /// Armed by a long press on the object and cleared on every new press; while set, one-finger
    /// moves translate instead of rotate.
    /// </summary>
    private bool isDragReady;
    private bool showDragImage;

    private Vector2 tmpFingerPos;

    public bool needScale = true;
    public bool needTranslate = true;
    public bool needRotate = true;
    public bool allRotate = true;

    /// <summary>
    /// Limits in degrees for the accumulated world-X tilt tracked in updownSave.
    /// </summary>
    [SerializeField]
    private float upRotateMax = 45;
    [SerializeField]
    private float downRotateMax = -20;

    /// <summary>
    /// Inertia state: smoothValue is the per-frame rotation in degrees or scale step, useTime the
    /// seconds since the last gesture step, and smoothTime how long the easing lasts.
    /// </summary>
    private SmoothType smoothType = SmoothType.None;
    private float smoothValue = 0;
    private float smoothRatio = 1f;
    private float smoothTime = 2;
    private float useTime = 0;

    /// <summary>
    /// Running sum of the tilt applied so far, kept within downRotateMax to upRotateMax.
    /// </summary>
    private float updownSave = 0;

    private enum SmoothType
    {
        None = 0,
        Rotation,
        Scale,
        
    }

    /// <summary>
    /// Subscriptions are made on enable and removed on disable, so a disabled or destroyed object
    /// gets no more gesture callbacks.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnFingerDown += OnFingerDown;
        FingerGestures.OnFingerUp += OnFingerUp;
        FingerGestures.OnFingerLongPress += OnFingerLongPress;
        FingerGestures.OnFingerDragMove += OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += OnFingerDragEnd;
        FingerGestures.OnFingerMoveBegin += OnFingerMoveBegin;
        FingerGestures.OnFingerMove += OnFingerMove;
        FingerGestures.OnPinchBegin += OnPinchBegin;
        FingerGestures.OnPinchMove += OnPinchMove;
        FingerGestures.OnFingerTap += OnFingerTap;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
        FingerGestures.OnFingerUp -= OnFingerUp;
        FingerGestures.OnFingerLongPress -= OnFingerLongPress;
        FingerGestures.OnFingerDragMove -= OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= OnFingerDragEnd;
        FingerGestures.OnFingerMoveBegin -= OnFingerMoveBegin;
        FingerGestures.OnFingerMove -= OnFingerMove;
        FingerGestures.OnPinchBegin -= OnPinchBegin;
        FingerGestures.OnPinchMove -= OnPinchMove;
        FingerGestures.OnFingerTap -= OnFingerTap;
    }

    private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // The hit test runs only on the frame the primary mouse button went down; other presses
        // leave clickObject as it was.
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hitInfo;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            if (Physics.Raycast(ray, out hitInfo))
            {
                if (hitInfo.collider.name == (gameObject.name))
                {
                    clickObject = true;

                }
                else
                {
                    clickObject = false; 
                }
            }
            else
            {
                clickObject = false;
            }
            
            // Every new press disarms dragging, so a fresh long press is needed to drag again.
            isDragReady = false;
        }

        // Only counts of one or two touches change the pinch flag; zero or three or more keep the
        // old value.
        if (Input.touches.Length == 2)
        {
            pinch = true;
        }
        else if (Input.touches.Length == 1)
        {
            pinch = false;
        }
    }

    void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        showDragImage = false;
    }

    private void OnFingerLongPress(int fingerIndex, Vector2 fingerPos)
    {
        if (clickObject)
        {
            isDragReady = true;
            showDragImage = true;
            tmpFingerPos = fingerPos;
        }
    }

    private void OnFingerMoveBegin(int fingerIndex, Vector2 fingerPos)
    {
        x = fingerPos.x;
        y = fingerPos.y;
    }

    private void OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        // Rotation is skipped during a pinch and while a drag is armed, so the two gestures do not
        // fight.
        if (needRotate && !pinch && !isDragReady)
        {
            var deltaX = 0f;
            var deltaY = 0f;

            // Finger movement is mapped to the object's axes by screen orientation: in landscape
            // the screen X and Y deltas are swapped, and right-landscape also negates them.
            switch (DirectionManager.Direction)
            {
                case DirectionManager.DirectionType.Vertical:
                    deltaX = (fingerPos.x - x) / Screen.width;
                    deltaY = (fingerPos.y - y) / Screen.height;
                    break;
                case DirectionManager.DirectionType.LeftHorizontal:
                    deltaX = (fingerPos.y - y) / Screen.width;
                    deltaY = (fingerPos.x - x) / Screen.height;
                    break;
                case DirectionManager.DirectionType.RightHorizontal:
                    deltaX = -(fingerPos.y - y) / Screen.width;
                    deltaY = -(fingerPos.x - x) / Screen.height;
                    break;

            }

            if (allRotate)
            {
                float tmpR;
                float tmpLocalR;
                
                // Vertical movement becomes tilt at 240 degrees per screen height: a 100 px move
                // on a 1000 px screen gives 0.1 * 240 = 24 degrees.
                tmpLocalR = deltaY * 240;

                if (tmpLocalR > 0)
                {
                    // Clamps the step so the total stays in range: with updownSave 30 and
                    // upRotateMax 45, a 24 degree step becomes 15 and updownSave becomes 45.
                    if (updownSave + tmpLocalR >= upRotateMax)
                    {
                        tmpLocalR = upRotateMax - updownSave;
                        updownSave = upRotateMax;
                    }
                    else
                    {
                        updownSave += tmpLocalR;
                    }
                }
                else
                {
                    if (updownSave + tmpLocalR <= downRotateMax)
                    {
                        tmpLocalR = downRotateMax - updownSave;
                        updownSave = downRotateMax;
                    }
                    else
                    {
                        updownSave += tmpLocalR;
                    }
                }

                // Tilt turns about the world X axis and spin about the object's own Y axis.
                transform.Rotate(new Vector3(tmpLocalR, 0, 0), Space.World);

                transform.Rotate(new Vector3(0, -deltaX * 240, 0), Space.Self);

                tmpFingerPos = fingerPos;

                smoothType = SmoothType.Rotation;
                // The last spin step becomes the starting speed that Update keeps applying after
                // the finger stops.
                smoothValue = -deltaX * 240 * smoothRatio;
                useTime = 0;
            }
            else
            {
                transform.Rotate(new Vector3(0, -deltaX * 240, 0), Space.Self);

                smoothType = SmoothType.Rotation;
                smoothValue = -deltaX * 240 * smoothRatio;
                useTime = 0;
            }

            // Moving the baseline only after rotating keeps each call's delta relative to the
            // previous one.
            x = fingerPos.x;
            y = fingerPos.y;
        }
    }

    private void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (needTranslate && !pinch)
        {
            // Translation needs both a press on this object and a long press to arm it.
            if (clickObject && isDragReady)
            {
                var startScreenPos = new Vector2(x, y);

                Vector3 objectWorldPostion = gameObject.transform.position;

                // Both screen points are unprojected at the same depth, so the difference is the
                // world distance the finger covered at the object's depth, added to the position.
                objectWorldPostion.x = objectWorldPostion.x + (GetWorldPos(fingerPos).x - GetWorldPos(startScreenPos).x);
                objectWorldPostion.y = objectWorldPostion.y + (GetWorldPos(fingerPos).y - GetWorldPos(startScreenPos).y);
                objectWorldPostion.z = objectWorldPostion.z + (GetWorldPos(fingerPos).z - GetWorldPos(startScreenPos).z);

                gameObject.transform.position = objectWorldPostion;

                // Moving the baseline makes the next drag step incremental.
                x = fingerPos.x;
                y = fingerPos.y;
            }
        }
    }

    private void OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (isDragReady)
        {
            showDragImage = false;
        }
    }

    private void OnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        // Starting spacing for the first pinch step.
        distanceY = Vector2.Distance(fingerPos1, fingerPos2);
    }

    private void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (needScale)
        {
            float currentDistanceY = Vector2.Distance(fingerPos1, fingerPos2);
            // Zoom factor is 1 plus the change in spacing per screen height: spacing growing by
            // 100 px on a 1000 px screen gives 1.1.
            var tmpZoom = (currentDistanceY - distanceY) / Screen.height + 1f;
            // With a BoxCollider, scaling is limited by how large the object looks on screen;
            // without one only the 0.3 floor applies.
            var collider = (BoxCollider)gameObject.transform.GetComponent<BoxCollider>();
            if (collider != null)
            {
                var size = collider.bounds.size;

                // Projects the eight corners of a box of the collider's world bounds size centred
                // on the transform position to get the object's screen extent.
                var vertices = new Vector3[8];

                vertices[0] = GetScreenPos(transform.position + new Vector3(size.x / 2, size.y / 2, size.z / 2));
                vertices[1] = GetScreenPos(transform.position + new Vector3(size.x / 2, -size.y / 2, size.z / 2));
                vertices[2] = GetScreenPos(transform.position + new Vector3(size.x / 2, size.y / 2, -size.z / 2));
                vertices[3] = GetScreenPos(transform.position + new Vector3(size.x / 2, -size.y / 2, -size.z / 2));
                vertices[4] = GetScreenPos(transform.position + new Vector3(-size.x / 2, size.y / 2, size.z / 2));
                vertices[5] = GetScreenPos(transform.position + new Vector3(-size.x / 2, -size.y / 2, size.z / 2));
                vertices[6] = GetScreenPos(transform.position + new Vector3(-size.x / 2, size.y / 2, -size.z / 2));
                vertices[7] = GetScreenPos(transform.position + new Vector3(-size.x / 2, -size.y / 2, -size.z / 2));

                // Despite their names, the left values end as the minimum and the right values as
                // the maximum on each screen axis.
                var leftScreenX = vertices[0].x;
                var leftScreenY = vertices[0].y;
                var rightScreenX = vertices[0].x;
                var rightScreenY = vertices[0].y;

                for (int i = 1; i < 8; i++)
                {
                    if (vertices[i].x < leftScreenX)
                    {
                        leftScreenX = vertices[i].x;
                    }

                    if (vertices[i].x > rightScreenX)
                    {
                        rightScreenX = vertices[i].x;
                    }

                    if (vertices[i].y < leftScreenY)
                    {
                        leftScreenY = vertices[i].y;
                    }

                    if (vertices[i].y > rightScreenY)
                    {
                        rightScreenY = vertices[i].y;
                    }
                }
                // Growing is allowed only while the projected box is under six screen widths and
                // six screen heights.
                if (tmpZoom > 1 && rightScreenX - leftScreenX < Screen.width * 6 &&
                    rightScreenY - leftScreenY < Screen.height * 6)
                {
                    var oldScale = transform.localScale.x;
                    transform.localScale = new Vector3(tmpZoom * transform.localScale.x,
                        tmpZoom * transform.localScale.y,
                        tmpZoom * transform.localScale.z);
                    distanceY = Vector2.Distance(fingerPos1, fingerPos2);

                    smoothType = SmoothType.Scale;
                    oldScale = transform.localScale.x - oldScale;
                    // The inertia step is at least 0.025 per frame, so even a small pinch leaves a
                    // visible follow-through.
                    smoothValue = (oldScale > 0.025f ? oldScale : 0.025f) * smoothRatio;
                    useTime = 0;
                }

                // Shrinking is allowed only while the projected box is wider than a sixth of the
                // screen width and taller than an eighth of its height; a factor of exactly 1
                // matches neither branch.
                if (tmpZoom < 1 && rightScreenX - leftScreenX > Screen.width / 6 &&
                    rightScreenY - leftScreenY > Screen.height / 8)
                {
                    var oldScale = transform.localScale.x;
                    transform.localScale = new Vector3(tmpZoom * transform.localScale.x,
                        tmpZoom * transform.localScale.y,
                        tmpZoom * transform.localScale.z);
                    distanceY = Vector2.Distance(fingerPos1, fingerPos2);

                    // Scale below 0.3 is set back to uniform 0.3 and no inertia is started.
                    if (transform.localScale.x < 0.3f)
                    {
                        transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                    }
                    else
                    {
                        oldScale = gameObject.transform.localScale.x - oldScale;

                        smoothType = SmoothType.Scale;
                        smoothValue = (oldScale < -0.002f ? oldScale : -0.002f) * smoothRatio;
                        useTime = 0;
                    }
                }
            }
            else
            {
                var zoom = 0f;
                var oldScale = transform.localScale.x;

                // This path uses double sensitivity: a 100 px spread on a 1000 px screen gives a
                // factor of 1.2.
                zoom = 2f * (Vector2.Distance(fingerPos1, fingerPos2) - distanceY) / Screen.height + 1f;

                transform.localScale = new Vector3(zoom * transform.localScale.x,
                    zoom * transform.localScale.y, zoom * transform.localScale.z);

                if (transform.localScale.x < 0.3f)
                {
                    transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                }
                else
                {
                    oldScale = gameObject.transform.localScale.x - oldScale;

                    smoothType = SmoothType.Scale;
                    // Inertia keeps the real change when its size exceeds 0.05, otherwise uses
                    // 0.025 with its sign; a zero change takes the shrinking branch and gives
                    // -0.025.
                    smoothValue = oldScale > 0 ? (oldScale > 0.05f ? oldScale : 0.025f) * smoothRatio :
                        (oldScale < -0.05f ? oldScale : -0.025f) * smoothRatio;
                    useTime = 0;
                }

                distanceY = Vector2.Distance(fingerPos1, fingerPos2);
            }
        }
    }

    private void OnFingerTap(int fingerIndex, Vector2 fingerPos, int tapCount)
    {
    }

    private Vector3 GetWorldPos(Vector2 screenPos)
    {
        var camera = Camera.main;
        // Depth is the vertical gap between object and camera, which matches the object's distance
        // from the camera when it looks straight down.
        return camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y,
            Mathf.Abs(transform.position.y - camera.transform.position.y)));
    }

    private Vector3 GetScreenPos(Vector3 worldPos)
    {
        var camera = Camera.main;
        return camera.WorldToScreenPoint(worldPos);
    }

    public void Update()
    {
        switch (smoothType)
        {
            case SmoothType.Rotation:
            {
                // Lerp toward zero with t = useTime / smoothTime: at useTime 0.5 and smoothTime 2
                // a quarter of the value is removed this frame, and from t of 1 on it becomes 0.
                smoothValue = Mathf.Lerp(smoothValue, 0, useTime / smoothTime);

                // The mode ends once more than smoothTime seconds have passed since the last
                // gesture step.
                if (useTime > smoothTime)
                {
                    smoothType = SmoothType.None;
                }

                transform.Rotate(new Vector3(0, smoothValue, 0), Space.Self);
            }
                break;

            case SmoothType.Scale:
            {
                smoothValue = Mathf.Lerp(smoothValue, 0, useTime / smoothTime);

                if (useTime > smoothTime)
                {
                    smoothType = SmoothType.None;
                }

                // Scale inertia is added to all three axes and kept at or above the same 0.3
                // floor, which also stops the easing.
                transform.localScale += new Vector3(smoothValue, smoothValue, smoothValue);

                if (transform.localScale.x < 0.3f)
                {
                    transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                    smoothType = SmoothType.None;
                }
            }
                break;

        }

        // useTime grows every frame; each gesture step sets it back to 0 to restart the easing.
        useTime += Time.deltaTime;
    }

}
