/*
 * Runs a menu screen. Start sets up looping bob and shake tweens, and Update reads five finger
 * buttons every frame. Holding a chosen hand pose starts a coroutine that grows the chosen button,
 * fills loadFill, and loads a scene once the pose has been held for timeSelect seconds. isSelected
 * stops Update from starting a second hold while one is running, and breaking the pose early
 * undoes the visual changes.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuMaster : MonoBehaviour
{
    public Transform character1, character2, logoBack, logo;
    public Image play, credits, loadFill;

    bool[] fingersOut;
    bool isSelected;
    /// <summary>
    /// Seconds the pose must be held. The hold tweens use the same span, so loadFill reaches 1 just
    /// as the load fires.
    /// </summary>
    float timeSelect = 1.5f;

    // Start is called before the first frame update
    void Start()
    {
        AudioMaster.StartMenuSong(1, 0.5f);

        // Each optional target is null-checked, but logo and logoBack below are required.
        if (character1 != null)
        {
            character1.DOMoveX(0.2f, .4f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            character1.DOMoveY(.2f, .4f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutQuart);
        }
        if (character2 != null)
        {
            character2.DOMoveX(-.2f, .4f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            character2.DOMoveY(-.2f, .4f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuart);
        }
        if (play != null)
        {
            play.rectTransform.DOMoveY(.25f, 1).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
        if (credits != null)
        {
            credits.rectTransform.DOMoveY(.25f, 1).SetRelative().SetLoops(-1, LoopType.Yoyo).SetDelay(0.2f).SetEase(Ease.InOutQuad);
        }

        // One cycle is the logo shake with the joined logoBack and button shakes, then a 0.6 s
        // pause; SetLoops(-1) repeats it forever.
        var s = DOTween.Sequence();

        s.Append(logo.DOShakePosition(0.8f, .2f, 30, 90, false, true));
        s.Join(logoBack.DOShakePosition(0.8f, .05f, 20, 90, false, true).SetDelay(0.2f));

        if (play != null)
        {
            s.Join(play.rectTransform.DOShakeRotation(1f, 2.5f, 30, 90f).SetDelay(0.1f));
        }

        if (credits != null)
        {
            s.Join(credits.rectTransform.DOShakeRotation(1f, 2.5f, 30, 90f).SetDelay(0.1f));
        }

        s.AppendInterval(0.6f);

        s.SetLoops(-1);

        fingersOut = new bool[5];
    }

    // Update is called once per frame
    void Update()
    {
        // A held button means a curled finger, so an entry is true while its button is up.
        fingersOut[0] = !Input.GetButton("Thumb");
        fingersOut[1] = !Input.GetButton("Index");
        fingersOut[2] = !Input.GetButton("Middle");
        fingersOut[3] = !Input.GetButton("Ring");
        fingersOut[4] = !Input.GetButton("Pinky");        

        // Index out with thumb, ring and pinky curled makes a selection. A curled middle finger
        // picks Play; an extended middle finger picks Credits, but only in the scene named Menu.
        if (!isSelected && fingersOut[1] && !fingersOut[0] && !fingersOut[3] && !fingersOut[4])
        {
            if (!fingersOut[2])
            {
                StartCoroutine(HoldPlayButton());
            }
            else
            {
                if (SceneManager.GetActiveScene().name == "Menu")
                {
                    StartCoroutine(HoldCreditsButton());
                }
            }
        }
    }

    IEnumerator HoldPlayButton()
    {
        isSelected = true;

        var hold = DOTween.Sequence();
        hold.Append(play.rectTransform.DOScale(1.1f, timeSelect));
        hold.Join(play.rectTransform.DOShakePosition(timeSelect, 5, 80));

        if (credits != null)
        {
            hold.Join(credits.rectTransform.DOScale(0.8f, timeSelect));
            hold.Join(credits.DOColor(Color.gray, timeSelect));
        }
        
        hold.Join(loadFill.DOFillAmount(1, timeSelect));

        yield return new WaitForEndOfFrame();

        float timer = 0;
        // Runs while the exact Play pose is held, one frame per pass. At 60 fps the 1.5 s
        // threshold is reached after about 90 passes.
        while (!fingersOut[0] && fingersOut[1] && !fingersOut[2] && !fingersOut[3] && !fingersOut[4])
        {
            timer += Time.deltaTime;

            if (timer >= timeSelect)
            {
                SceneManager.LoadScene("Main Scene");
            }

            yield return new WaitForEndOfFrame();
        }

        // Reached when the pose breaks. Killing the sequence does not undo the progress it made,
        // so scales, colors and fill are reset by hand.
        isSelected = false;

        EventSystem.current.SetSelectedGameObject(null);
        hold.Kill();
        play.rectTransform.localScale = Vector3.one;
        if (credits != null)
        {
            credits.rectTransform.localScale = Vector3.one;
            credits.color = Color.white;
        }
        loadFill.fillAmount = 0;

        yield return null;
    }

    IEnumerator HoldCreditsButton()
    {
        isSelected = true;

        var hold = DOTween.Sequence();
        hold.Append(credits.rectTransform.DOScale(1.1f, timeSelect));
        hold.Join(credits.rectTransform.DOShakePosition(timeSelect, 5, 80));
        hold.Join(play.rectTransform.DOScale(0.8f, timeSelect));
        hold.Join(play.DOColor(Color.gray, timeSelect));
        hold.Join(loadFill.DOFillAmount(1, timeSelect));

        yield return new WaitForEndOfFrame();

        float timer = 0;
        // Same as Play but with the middle finger out; the coroutine ends right after it requests
        // the Credits scene.
        while (!fingersOut[0] && fingersOut[1] && fingersOut[2] && !fingersOut[3] && !fingersOut[4])
        {
            timer += Time.deltaTime;

            if (timer >= timeSelect)
            {
                SceneManager.LoadScene("Credits");
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }

        isSelected = false;

        EventSystem.current.SetSelectedGameObject(null);
        hold.Kill();
        credits.rectTransform.localScale = Vector3.one;

        //Reset Play button's scale and color
        play.rectTransform.localScale = Vector3.one;
        play.color = Color.white;
        loadFill.fillAmount = 0;

        yield return null;
    }
}
