/*
 * Controls one UI panel that shows one of three orientation-specific graphics and takes data from
 * whatever opened it. Open picks the graphic for DirectionManager's current direction, hides the
 * one shown before and passes the opener's UiDataSet to this object's UiDataRev. It then activates
 * the panel and runs its UiEffect entry before starting its AudioSource. Close runs the UiEffect
 * exit and deactivates only when that reports completion. While enabled, the panel listens for
 * direction changes, swaps the visible graphic and applies the remembered trigger's data again.
 */
using Assets.ZalroVanLib.Controler;
using Assets.PriveDorLib.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace Vuforia.Ui
{
    public class UiControl : MonoBehaviour
    {
        /// <summary>
        /// The vertical graphic.
        /// </summary>
        [SerializeField]
        private Graphic verticalUi;

        /// <summary>
        /// The left horizontal.
        /// </summary>
        [SerializeField]
        private Graphic leftHorizontal;

        /// <summary>
        /// The right horizontal.
        /// </summary>
        [SerializeField]
        private Graphic rightHorizontal;

        /// <summary>
        /// The currect driection graphic.
        /// </summary>
        private Graphic currectDriectionGraphic;

        /// <summary>
        /// Last non-null trigger given to Open; reused by onDirectionChange and by Open(UiControl)
        /// when no control is given.
        /// </summary>
        private UiTrigger trigger;

        /// <summary>
        /// A call with no arguments binds to the parameterless overload below rather than this one.
        /// </summary>
        public void Toggle(UiTrigger trigger = null)
        {
            if (gameObject.activeSelf)
                Close();
            else
            {
                Open(trigger);
            }
        }

        public void Toggle()
        {
            if (gameObject.activeSelf)
                Close();
            else
            {
                Open();
            }
        }

        public void Open(UiTrigger trigger = null)
        {
            //check graphic
            Graphic graphic = getCurrectDirectGraphic();

            if (graphic != currectDriectionGraphic && currectDriectionGraphic != null)
            {
                //core: the direction change the index change
                currectDriectionGraphic.gameObject.SetActive(false);
            }

            // A null argument keeps the previous trigger, but setData below uses the argument, so
            // a null argument passes no data even when a trigger is remembered.
            this.trigger = trigger == null ? this.trigger : trigger;

            currectDriectionGraphic = graphic;


            setData(trigger == null ? null : trigger.GetComponent<UiDataSet>());

            Singletion<SubjectNotify>.Instance.Notify<ChEnUi>();


            gameObject.SetActive(true);

            currectDriectionGraphic.gameObject.SetActive(true);

            Singletion<SubjectNotify>.Instance.Notify<ChEnUi>();

            var effect = GetComponent<UiEffect>();

            if (effect != null)
            {
                // With an effect, the sound plays only once the entry effect reports completion;
                // the callback is replaced on every Open.
                effect.OnLoadEffectOverAction = () =>
                {
                    AudioSource music = GetComponent<AudioSource>();
                    if (music != null)
                        music.Play();
                };

                effect.LoadEffect();
            }
            else
            {
                AudioSource music = GetComponent<AudioSource>();
                if (music != null)
                    music.Play();
            }
        }

        /// <summary>
        /// Takes data from another panel's UiDataSet, or from the remembered trigger's when control
        /// is null; unlike the other overload it never changes the remembered trigger.
        /// </summary>
        public void Open(UiControl control)
        {
            //check graphic
            Graphic graphic = getCurrectDirectGraphic();

            if (graphic != currectDriectionGraphic && currectDriectionGraphic != null)
            {
                //core: the direction change the index change
                currectDriectionGraphic.gameObject.SetActive(false);
            }


            currectDriectionGraphic = graphic;


            setData(control == null ? (trigger == null ? null : trigger.GetComponent<UiDataSet>()) : control.GetComponent<UiDataSet>());

            Singletion<SubjectNotify>.Instance.Notify<ChEnUi>();

            gameObject.SetActive(true);

            currectDriectionGraphic.gameObject.SetActive(true);

            Singletion<SubjectNotify>.Instance.Notify<ChEnUi>();

            var effect = GetComponent<UiEffect>();

            if (effect != null)
            {
                effect.OnLoadEffectOverAction = () =>
                {
                    AudioSource music = GetComponent<AudioSource>();
                    if (music != null)
                        music.Play();
                };

                effect.LoadEffect();
            }
            else
            {
                AudioSource music = GetComponent<AudioSource>();
                if (music != null)
                    music.Play();
            }

        }

        public void Close()
        {
            // An inactive panel returns here, so its exit effect is not run again.
            if (!gameObject.activeSelf)
                return;


            UiEffect effect = GetComponent<UiEffect>();
            if (effect != null)
            {
                // With an effect, deactivation waits until the effect invokes OnExitOverAction.
                effect.OnExitOverAction = () =>
                {
                    gameObject.SetActive(false);
                };
                effect.ExitEffect();
            }
            else
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Does nothing without a UiDataRev on this object; a null data set is ignored by RevData.
        /// </summary>
        private void setData(UiDataSet data)
        {
            UiDataRev DataRev = GetComponent<UiDataRev>();

            if (DataRev == null)
                return;

            DataRev.RevData(data);
        }


        /// <summary>
        /// Falls back to this object's own Graphic when the slot for the direction is unassigned or
        /// the direction is another value; with LeftHorizontal and no leftHorizontal set, it
        /// returns GetComponent&lt;Graphic&gt;().
        /// </summary>
        private Graphic getCurrectDirectGraphic()
        {
            Graphic graphic = null;
            switch (DirectionManager.Direction)
            {

                //垂直显示
                case DirectionManager.DirectionType.Vertical:
                    if (verticalUi != null)
                    {
                        graphic = verticalUi;
                    }
                    break;

                //左水平
                case DirectionManager.DirectionType.LeftHorizontal:
                    if (leftHorizontal != null)
                    {
                        graphic = leftHorizontal;
                    }
                    break;

                //右水平
                case DirectionManager.DirectionType.RightHorizontal:
                    if (rightHorizontal != null)
                    {
                        graphic = rightHorizontal;
                    }
                    break;

                default:
                    graphic = GetComponent<Graphic>();
                    break;
            }

            if (graphic == null)
                return GetComponent<Graphic>();

            return graphic;
        }

        /// <summary>
        /// Subscribed only while enabled; the previous graphic is hidden only when one has been
        /// set.
        /// </summary>
        private void onDirectionChange(DirectionManager.DirectionType obj)
        {
            // Unlike Open, this hides the current graphic even when the new one is the same, then
            // shows it again.
            Graphic graphic = getCurrectDirectGraphic();

            if (currectDriectionGraphic != null)
                currectDriectionGraphic.gameObject.SetActive(false);

            setData(trigger == null ? null : trigger.GetComponent<UiDataSet>());

            currectDriectionGraphic = graphic;

            currectDriectionGraphic.gameObject.SetActive(true);
        }

        #region 生命旋期

        public void OnDisable()
        {
            DirectionManager.OnDirectionChange -= onDirectionChange;
        }

        /// <summary>
        /// The subscription follows the enabled state, so a closed, inactive panel ignores
        /// direction changes and picks its graphic again in Open.
        /// </summary>
        public void OnEnable()
        {
            DirectionManager.OnDirectionChange += onDirectionChange;
        }

        #endregion
    }
}
