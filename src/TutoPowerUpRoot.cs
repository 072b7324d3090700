/*
 * Shows a tutorial popup for one power-up, then starts that power-up when the popup closes. The
 * animator uses unscaled time so it plays while time is slowed. OnClic triggers the Close
 * animation, and OnTutoClose restores time scale 1 and starts the stored power-up.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class TutoPowerUpRoot : MonoBehaviour {

	public Canvas canvas;
	public Image ImageTuto;
	public Animator Animator;
	public GameObject DestroyTarget;
	public Text Title;
	public Text Desc;

	BasePowerUP m_powerUp;


	public void Initialise(BasePowerUP powerUp)
	{
		m_powerUp = powerUp;
		// A power type named Shield loads Textures/Powerup/Shield and uses the keys
		// PU_TITLE_SHIELD and PU_TUTO_SHIELD.
		ImageTuto.sprite = Resources.Load<Sprite>("Textures/Powerup/"+m_powerUp.PowerType.ToString());
		Title.text = TranslationBase.Instance.GetTranslationFor("PU_TITLE_"+m_powerUp.PowerType.ToString().ToUpper());
		Desc.text = TranslationBase.Instance.GetTranslationFor("PU_TUTO_"+m_powerUp.PowerType.ToString().ToUpper());
		Animator.updateMode = AnimatorUpdateMode.UnscaledTime;

		canvas.worldCamera = FindObjectOfType<CameraRoot>().uiCamera;

	}

	public void OnClic()
	{
		RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_PowerUpWindow_Off_01");
		Animator.SetTrigger("Close");

		Destroy(DestroyTarget,0.3f);
	}

	public void OnTutoClose()
	{
		Animator.enabled = false;

		TimeManager.instance.SetTimeScale(1,float.MaxValue);
		m_powerUp.StartPowerUp();
		Destroy(gameObject);
	}

	
}
