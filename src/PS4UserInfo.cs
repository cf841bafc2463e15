using UnityEngine;

public class PS4UserInfo : MonoBehaviour
{
	#if UNITY_PS4 && !UNITY_EDITOR

	private Sony.NP.InitResult initResult;
	private bool bCanShowAvatar;
	private string primaryUserAvatarUrl;
	private bool bImageLoaded;

	#endif

	public string strUserName;	// שם המשתמש הראשי
	public Texture userAvatar;	// האווטאר של המשתמש הראשי
}
