/*
 * Loops the "Take 001" animation at half speed and, on each Update, maps its normalized time to a
 * step from 0 to 100 that switches three particle emitters. All three start emitting at step 5;
 * smoke2 stops at 25, smoke1 at 50 and fire at 98. Update relies on the animation state stored in
 * Start.
 */
using UnityEngine;

public class RocketAnimationController : MonoBehaviour {

    public EllipsoidParticleEmitter emitter_fire;
    public EllipsoidParticleEmitter emitter_smoke1;
    public EllipsoidParticleEmitter emitter_smoke2;
    // animation frame index
    int currFrame = 0;
    // normalized time
    float currTime = 0;
    AnimationState animState;
    // Number of animation frame
    int frameNum = 100;
	void Start () {
        Animation anim = gameObject.GetComponent<Animation>();
        anim.wrapMode = WrapMode.Loop;
        anim["Take 001"].speed = 0.5f;
        anim.Play("Take 001");
        animState = anim["Take 001"];
	}
	
	void Update () {
        currTime =  animState.normalizedTime;
        if (currTime > 1)
        {
            // Looping makes normalizedTime keep growing, so only its fractional part is kept; 2.37
            // becomes 0.37.
            currTime -= Mathf.FloorToInt(currTime);
        }

        // For example, 0.37 * 100 rounds to step 37, and 0.996 rounds to 100.
        currFrame = Mathf.RoundToInt(currTime * frameNum);

        if (currFrame >  frameNum)
        {
            currFrame %= frameNum;
        }
        
        // Start
        if (currFrame == 5) 
        {
            startAll();
        }
        // Stop smoke2
        if (currFrame == 25)
        {
            stopSmoke2();
        }
        // Stop smoke
        if (currFrame == 50)
        {
            stopSmoke1();
        }
        
        // Stop fire
        if (currFrame == 98)
        {
            stopFire();
        }
	}

    void startAll()
    {
        emitter_fire.emit = true;
        emitter_smoke1.emit = true;
        emitter_smoke2.emit = true;
    }

    void stopFire()
    {
        emitter_fire.emit = false;
        Debug.Log("stopFire");
    }

    void stopSmoke1()
    {
        emitter_smoke1.emit = false;
                Debug.Log("stopSmoke1");
    }

    void stopSmoke2()
    {
        emitter_smoke2.emit = false;

        Debug.Log("stopSmoke2");
    }
}
