/*
 * Handles a tap on the model it is attached to. A raycast from the main camera confirms that the
 * tap hit this object. Each tap then moves to the next extra animation clip, named "Take 002",
 * "Take 003" and so on, and plays the AudioSource paired with that clip. When a move plane is set,
 * the tap also sets texture scrolling on it. The handler classes add this component and copy their
 * settings into its public fields.
 */
using UnityEngine;

public class LvCardSingleTap : MonoBehaviour  {

	public WrapMode animationLoop = WrapMode.Once;
	public bool audioLoop = false;

	//平面上的偏移
	public GameObject movePlane;
	public float scrollSpeedX;
	public float scrollSpeedY;
	//计数器
	private int count = 1;
	//判断动画是否正在播放
	private bool isPlay = false;
	//开启监听
	void OnMouseUp() {
		//声明射线碰撞信息类
		RaycastHit hit;
		//通过主相机和点击的位置声明一条射线
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		//发射射线
		if (Physics.Raycast(ray, out hit)) {
			Debug.Log(" this.gameObject.name =" + this.gameObject.name + "   hit.collider.name=" + hit.collider.name);
			//如果射线碰撞的物体是当前对象
			if (hit.collider.name == this.gameObject.name) {
				//获取动画组件
				Animation animation = this.gameObject.GetComponent<Animation>();
				//获取音频组件
				AudioSource[] musics = this.gameObject.GetComponents<AudioSource>();
				//判断动画是否为空，并且是否存在第二个动画
				if (animation != null && animation.GetClipCount() > 1)
				{
					isPlay = false;
					// Clip names start at "Take 002", so i runs from 2 up to the clip count. With
					// 3 clips it checks "Take 002" and "Take 003".
					for (int i = 2; i < animation.GetClipCount() + 1; i++) {
					
						if(animation.IsPlaying("Take 00"+i)){
							isPlay= true;
						}
					}
					//如果计数器小于动画个数
					if (count < animation.GetClipCount()) {
						//计数器自增
						count++;
					} else {
						//计数器置为2
						count = 2;
					}
					string aniName = "Take 00" + count;
					if(!isPlay){
						animation[aniName].wrapMode = animationLoop;
						animation[aniName].layer = 1;
						//动画CrossFade
						animation.CrossFade(aniName);
						//平面运动
						if(movePlane!=null){
							TextureOffset tof = movePlane.GetComponent<TextureOffset>();
							if (tof == null) {
								tof = movePlane.AddComponent<TextureOffset>();
							}
							tof.scrollSpeedX = scrollSpeedX;
							tof.scrollSpeedY = scrollSpeedY;
						}
					}
					//播放音频
					if (musics != null && musics.Length > count - 1&&musics[count-1]!= null) {
						//暂停当前所有音频
						for (int i =0 ;i<musics.Length;i++) {
							musics[i].Stop();
						}

						musics[count-1].loop = audioLoop;
						musics[count-1].Play();
					}
				} 
			}
		}
	}
}
