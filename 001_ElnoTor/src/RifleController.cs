/*
 * Runs a tap-to-shoot scene through a static instance. Start puts the current weapon at the bottom
 * centre of the screen, sets a horizontal ground plane 30 units below it and measures how far the
 * muzzle sits from that point on screen. Each tap or click outside that radius aims the weapon
 * where the pointer ray meets the plane and starts a coroutine that moves a bullet there and
 * spawns an explosion. About every two seconds Update spawns obstacles at random places on the
 * plane. The Change methods cycle the prefab indexes used by later shots and spawns.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RifleController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static RifleController instance;

    public GameObject[] WeaponPres;
    public GameObject[] BulletPres;
    public GameObject[] BomdPres;
    public GameObject[] ObstacleStaticPres;
    public GameObject[] ObstaclesMovePres;

    public Text ScoreText;

    private float disten;
    private Vector3 dir;
    private Vector2 touchPos;
    private Vector3 FirePos;
    private Vector3 target;
    private Transform fire;
    private Ray ray;
    public Plane dp;

    private Vector2 ScenePos;
    private float distance;
    private GameObject CurrectObstacle;
    private GameObject CurrectObstacleMove;

    private float timer = 0;

    private int score = 0;

    private int currectWeaponIndex;
    private int currectBulletIndex;
    private int currectBombIndex;
    private int currectObstacleStaticIndex;
    private int currectObstacleMoveIndex;

    private int oldOWeaponIndex;

    /// <summary>
    /// Setting the score also updates ScoreText, so writes go through this property rather than the
    /// field.
    /// </summary>
    public int Score
    {
        set
        {
            score = value;
            ShowScore();
        }
        get
        {
            return score;
        }
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        Score = 0;

        currectWeaponIndex = 0;
        currectBulletIndex = 0;
        currectBombIndex = 0;
        currectObstacleStaticIndex = 0;
        currectObstacleMoveIndex = 0;

        oldOWeaponIndex = 0;

        var dis = WeaponPres[currectWeaponIndex].transform.position - Camera.main.transform.position;
        // Bottom centre of the screen, unprojected at the weapon's current distance from the
        // camera, becomes the muzzle base position.
        FirePos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, dis.magnitude));
        WeaponPres[currectWeaponIndex].transform.position = FirePos;

        // Ground plane facing up, 30 units below the weapon; shots and obstacles are placed on it,
        // and the object named Plane is moved to the same height.
        dp = new Plane(Vector3.up, FirePos - 30 * Vector3.up);
        GameObject.Find("Plane").transform.position = Vector3.up * (FirePos - 30 * Vector3.up).y;

        fire = WeaponPres[currectWeaponIndex].transform.FindChild("Fire");
        var p = Camera.main.WorldToScreenPoint(fire.position);
        ScenePos = new Vector2(p.x,p.y);
        // Squared screen distance from bottom centre to the muzzle, used by CheckPos; a muzzle 150
        // px straight above gives 22500.
        distance = (p.x - Screen.width / 2) * (p.x - Screen.width / 2) + p.y * p.y; 
    }
	
	// Update is called once per frame
	void Update ()
    {
        // On Android, Escape, Home or Backspace quits the app.
        if(Application.platform == RuntimePlatform.Android)
            if (Input.GetKeyDown(KeyCode.Escape)
                || Input.GetKeyDown(KeyCode.Home)
                || Input.GetKeyDown(KeyCode.Backspace))
                Application.Quit() ;

        if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
        {
            // Android reads the first touch and other platforms read the mouse; presses too near
            // the weapon end this frame's Update early, which also skips the obstacle timer.
            if (Application.platform == RuntimePlatform.Android)
            {
                touchPos = Input.GetTouch(0).position;
                if (!CheckPos(touchPos.x, touchPos.y))
                    return;

                var tmpTouthPos = new Vector3(touchPos.x, touchPos.y, 0);
                ray = Camera.main.ScreenPointToRay(tmpTouthPos);
            }
            else
            {
                if(!CheckPos(Input.mousePosition.x, Input.mousePosition.y))
                    return;

                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }

            if(dp.Raycast(ray, out disten))
                Debug.DrawLine(ray.GetPoint(disten), fire.position, Color.red);

            // The hit point on the ground plane becomes the target the weapon faces and the bullet
            // flies toward.
            target = ray.GetPoint(disten);
            WeaponPres[currectWeaponIndex].transform.forward = target - WeaponPres[currectWeaponIndex].transform.position;
            dir = target - fire.position;

            StartCoroutine(Fire(dir,target));
        }

        // Every tick a moving obstacle is spawned only if the last one is gone, which happens when
        // it is destroyed or cleared through SetCurrectObstacleMove.
        if (timer > 2)
        {
            if(CurrectObstacleMove == null)
                CurrectObstacleMove = Instantiate(ObstaclesMovePres[currectObstacleMoveIndex], RandomScenePosition(), Quaternion.identity) as GameObject;

            // The static obstacle alternates: spawned on one tick, sent for destruction after 1.5
            // seconds on the next, so one shows about every four seconds.
            if (CurrectObstacle == null)
                CurrectObstacle = Instantiate(ObstacleStaticPres[currectObstacleStaticIndex], RandomScenePosition(), Quaternion.identity) as GameObject;
            else
            {
                Destroy(CurrectObstacle, 1.5f);
                CurrectObstacle = null;
            }

            timer = 0;
        }

        timer += Time.deltaTime;
    }

    private bool CheckPos(float x, float y)
    {
        // Rejects points whose squared distance from bottom centre is under the stored muzzle
        // distance, i.e. inside the circle around the weapon.
        if ((x - Screen.width / 2) * (x - Screen.width / 2) + y * y < distance)
        {
            Debug.Log("Invalid click");
            return false;
        }
        return true;
    }

    IEnumerator Fire(Vector3 dir, Vector3 target)
    {
        var go = Instantiate(BulletPres[currectBulletIndex], fire.position, Quaternion.identity) as GameObject;
        // The loop ends early if the bullet is destroyed or deactivated elsewhere.
        while(go!=null && go.activeSelf)
        {
            // Moves at 300 units per second along the aim; the bullet has no rotation, so its
            // local axes match world axes.
            go.transform.Translate((dir).normalized * Time.deltaTime * 300);
            
            // Within 10 units of the target an explosion is spawned there facing this controller
            // and the bullet is removed.
            if(Vector3.Distance(go.transform.position,target)<10)
            {
                var bomd = Instantiate(BomdPres[currectBombIndex], target, transform.rotation) as GameObject;
                bomd.transform.LookAt(transform);
                Destroy(go, 0.05f);
                yield break;
            }

            // Yielding a value waits one frame before the next step.
            yield return 1;
        }
        yield break;
    }

    private Vector3 RandomScenePosition()
    {
        // Random pixel in the middle half of the screen, drawn again until it lies outside the
        // weapon circle.
        var tmptVecX = Random.Range(Screen.width / 4, Screen.width * 3 / 4);
        var tmptVecY = Random.Range(Screen.height / 4, Screen.height * 3 / 4);

        while (!CheckPos(tmptVecX, tmptVecY))
        {
            tmptVecX = Random.Range(Screen.width / 4, Screen.width * 3 / 4);
            tmptVecY = Random.Range(Screen.height / 4, Screen.height * 3 / 4);
        }

        // Unprojected at depth 1000 for a direction; only x and z are kept, with y set to the
        // ground plane height.
        var targetDestinationPos = Camera.main.ScreenToWorldPoint(new Vector3(tmptVecX, tmptVecY, 1000));
        var sceneRay = new Ray(Camera.main.transform.position, targetDestinationPos - Camera.main.transform.position);

        if (dp.Raycast(sceneRay, out disten))
            Debug.DrawLine(ray.GetPoint(disten), fire.position, Color.red);

        targetDestinationPos.y = (FirePos - 30 * Vector3.up).y;

        return targetDestinationPos;
    }

    private void ShowScore()
    {
        ScoreText.text = Score.ToString();
    }

    public GameObject GetCurrectObstacleMove()
    {
        return CurrectObstacleMove;
    }

    public void SetCurrectObstacleMove(GameObject go)
    {
        CurrectObstacleMove = go;
    }

    public void ChangeWeapon(int index = -1)
    {
        // A negative or default index steps to the next prefab; any index past the end wraps to 0,
        // as in the other Change methods.
        if (index < 0)
            currectWeaponIndex++;
        else
            currectWeaponIndex = index;

        if (currectWeaponIndex >= WeaponPres.Length)
            currectWeaponIndex = 0;

        // The old weapon is hidden and the new one takes its place, so the aim point stays the
        // same.
        WeaponPres[oldOWeaponIndex].SetActive(false);

        WeaponPres[currectWeaponIndex].transform.position = WeaponPres[oldOWeaponIndex].transform.position;

        WeaponPres[currectWeaponIndex].SetActive(true);

        // The muzzle must be looked up again, as Fire and the aim line start from it.
        fire = WeaponPres[currectWeaponIndex].transform.FindChild("Fire");

        oldOWeaponIndex = currectWeaponIndex;
    }

    public void ChangeBomd(int index = -1)
    {
        if (index < 0)
            currectBombIndex++;
        else
            currectBombIndex = index;

        if (currectBombIndex >= BomdPres.Length)
            currectBombIndex = 0;
    }

    public void ChangeBullet(int index = -1)
    {
        if (index < 0)
            currectBulletIndex++;
        else
            currectBulletIndex = index;

        if (currectBulletIndex >= BulletPres.Length)
            currectBulletIndex = 0;
    }

    public void ChangeObstacleStatic(int index = -1)
    {
        if (index < 0)
            currectObstacleStaticIndex++;
        else
            currectObstacleStaticIndex = index;

        if (currectObstacleStaticIndex >= ObstacleStaticPres.Length)
            currectObstacleStaticIndex = 0;
    }

    public void ChangeObstacleMove(int index = -1)
    {
        if (index < 0)
            currectObstacleMoveIndex++;
        else
            currectObstacleMoveIndex = index;

        if (currectObstacleMoveIndex >= ObstaclesMovePres.Length)
            currectObstacleMoveIndex = 0;
    }
}
