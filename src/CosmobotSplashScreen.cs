/*
 * Shows a splash screen: after half a second it plays the splash sound and music and enables the
 * animation. After a two-second unscaled timer, the gyroscope shifts a parallax layer and a tap
 * outside the UI starts loading the next scene. That scene is Tuto if the stored "BotCount" is
 * zero or missing, and Endless otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CosmobotSplashScreen : MonoBehaviour
{
      public float GyroSpeed = 10f;
      public Transform Paralax;
      public Animator Animator;

      bool m_isOpen = false;
      /// <summary>
      /// Counts down in unscaled time from the first frame, so the time scale does not affect it.
      /// </summary>
      float m_timer = 2.0f;

      void Awake()
      {
            Animator.enabled = false;
      }

      IEnumerator Start()
      {
            yield return new WaitForSeconds( 0.5f );

            FMODUnity.RuntimeManager.PlayOneShot ( "event:/SD/UI/SFX_SplashScreen_01" );
            AudioControler.instance.PlayMusic("event:/MUSIC/MUS_SplashScreen_01");
            Animator.enabled = true;

            m_isOpen = true;
      }

      public void Update()
      {
            m_timer -= Time.unscaledDeltaTime;
            if (m_timer <= 0 && m_isOpen )
            {
            Vector3 pos = Paralax.localPosition;
            // Rotation around y moves the layer in x, and rotation around x moves it in y, clamped
            // to [-4,4] and [0,8]. For example, a rate of 0.5 with GyroSpeed 10 and deltaTime 0.02
            // moves the layer 0.1.
            pos.x = Mathf.Clamp( Paralax.localPosition.x + Input.gyro.rotationRate.y * GyroSpeed * Time.deltaTime, -4f, 4f);
            pos.y = Mathf.Clamp( Paralax.localPosition.y + Input.gyro.rotationRate.x * GyroSpeed * Time.deltaTime, 0f, 8f);
            Paralax.localPosition = pos;

                  if (Input.GetMouseButtonDown(0) && !IsUIClic())
                  {
                        // Clearing the flag first stops further taps from starting Load again.
                        m_isOpen = false;
                        StartCoroutine(Load());
                  }
            }
      }

      /// <summary>
      /// Raycasts every UI element under the pointer through the current EventSystem and logs each
      /// hit's name and layer. Returns true if any hit is on the UI or LoadingScene layer.
      /// </summary>
      public bool IsUIClic()
      {
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

            foreach (RaycastResult result in results)
            {
                  Debug.Log(result.gameObject.name);
                  Debug.Log(LayerMask.LayerToName(result.gameObject.layer));

                  if (result.gameObject.layer == LayerMask.NameToLayer("UI") 
                        || result.gameObject.layer == LayerMask.NameToLayer("LoadingScene"))
                  {
                        return true;
                  }
            }

            return false;
      }


      IEnumerator Load()
      {
            AudioControler.instance.StopMusic();
            // Uses a realtime wait, so the delay holds even when the time scale is zero.
            yield return new WaitForSecondsRealtime(0.2f);
            if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount",0 ) == 0)
            {
                LoadingScene.instance.LoadScene( "Tuto", "UI_LOADING" );
            }
            else
            {
                  LoadingScene.instance.LoadScene( "Endless", "UI_LOADING" );
            }
      }

      public void OnAnimationFinished()
      {
            GetComponent<Animator>().enabled = false;
      }

}
