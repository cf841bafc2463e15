/*
 * Fills the in-match formation header with both teams' short names, flags and DT figures from
 * matchData.Instance, once in Start. Each figure is a new Spine SkeletonGraphic created under this
 * object's parent. It gets the country's skin and a random looping animation, then takes the local
 * position and scale of a marker transform.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class formacionesMenuIngameCountries : MonoBehaviour
{
    [SerializeField] private Text homeName;
    [SerializeField] private RawImage homeFlag;
    [SerializeField] private Transform DTPositionAndScaleHome;
    private Spine.Unity.SkeletonGraphic homeDT;
    [SerializeField] private Text homeDTName;
    
    [SerializeField] private Text awayName;
    [SerializeField] private Transform DTPositionAndScaleAway;
    [SerializeField] private RawImage awayFlag;
    private Spine.Unity.SkeletonGraphic awayDT;
    [SerializeField] private Text awayDTName;
    
    // Start is called before the first frame update
    void Start()
    {
        homeName.text = matchData.Instance.homeTeam.country.shortName;
        homeFlag.texture = matchData.Instance.homeTeam.country.bandera;
        
        awayName.text = matchData.Instance.awayTeam.country.shortName;
        awayFlag.texture = matchData.Instance.awayTeam.country.bandera;

        var DThome = matchData.Instance.homeTeam.country.DT;
        var DTaway = matchData.Instance.awayTeam.country.DT;

        homeDT = Spine.Unity.SkeletonGraphic.NewSkeletonGraphicGameObject(DThome.DTSkeleton, this.transform.parent);
        // Using unscaled time keeps the animation running even when Time.timeScale is 0.
        homeDT.unscaledTime = true;
        homeDT.Skeleton.SetSkin(DThome.Skin);
        homeDT.AnimationState.SetAnimation(0, DThome.Animations[UnityEngine.Random.Range(0, DThome.Animations.Length)], true);
        // Reset after SetSkin so the slots show the attachments of the new skin.
        homeDT.Skeleton.SetSlotsToSetupPose();
        
        homeDT.transform.localPosition = DTPositionAndScaleHome.localPosition;
        homeDT.transform.localScale = DTPositionAndScaleHome.localScale;
        // Sibling index 1 places the figure second among the parent's children, which sets where
        // it draws in the UI order.
        homeDT.transform.SetSiblingIndex(1);


        // Same setup as the home figure. Because it also takes sibling index 1 under the same
        // parent, the home figure moves to index 2.
        awayDT = Spine.Unity.SkeletonGraphic.NewSkeletonGraphicGameObject(DTaway.DTSkeleton, this.transform.parent);
        awayDT.unscaledTime = true;
        awayDT.Skeleton.SetSkin(DTaway.Skin);
        awayDT.AnimationState.SetAnimation(0, DTaway.Animations[UnityEngine.Random.Range(0, DTaway.Animations.Length)], true);
        awayDT.Skeleton.SetSlotsToSetupPose();

        awayDT.transform.localPosition = DTPositionAndScaleAway.localPosition;
        awayDT.transform.localScale = DTPositionAndScaleAway.localScale;
        awayDT.transform.SetSiblingIndex(1);

        homeDTName.text = DThome.DTName;
        awayDTName.text = DTaway.DTName;
    }
}
