/*
 * A countdown shown on a HUD image. StartTimer runs a coroutine that steps through timeSprites
 * every delay seconds with a tick sound, then shows the last sprite, counts a ParkCar achievement,
 * fades and scales out, deactivates itself and fires onComplete. StopTimer, which runs from
 * WrongParking and whenever the object is disabled, cancels the coroutine and tweens and restores
 * the original scale.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using WelbeVel;


public class ParkTimer : MonoBehaviour {

    UnityEngine.UI.Image image;
    /// <summary>
    /// Captured in Awake so StopTimer can undo the 1.5 scale tween.
    /// </summary>
    Vector3 oldScale;

    int time;
	public float delay = 1;
    
    public Sprite[] timeSprites;
    public Sprite wrongParking;

    public AudioClip tickSound;
    public AudioClip completeSound;

    Tween[] tweens = new Tween[2];
    IEnumerator countDown;
    public bool isCounting { get; private set; }

    public Action onComplete;

    void Awake()
    {
        oldScale = transform.localScale;
        image = GetComponent<UnityEngine.UI.Image>();
    }

    public void StartTimer()
    {
        if (isCounting == false)
        {
            // Keeping the enumerator lets StopTimer stop this coroutine specifically.
            StartCoroutine(countDown = CountDown());
            image.color = Color.white;
            isCounting = true;
        }
    }

    public void WrongParking()
    {
        if (wrongParking != null)
        {
            image.sprite = wrongParking;
        }
        image.color = Color.white;
        StopTimer();
    }

    public void StopTimer()
    {
        isCounting = false;
        time = 0;
        transform.localScale = oldScale;
        if (countDown != null)
            StopCoroutine(countDown);
        foreach (var t in tweens)
        {
            if (t != null)
                t.Kill();
        }
    }
    
    void OnDisable()
    {
        StopTimer();
    }

	private IEnumerator CountDown() {
		// With 4 sprites, sprites 0 to 2 are each shown for delay seconds, followed by a tick, so
		// the finish comes after 3 delays. At least one sprite is needed for the final index.
		while (time < timeSprites.Length - 1)
        {
            image.sprite = timeSprites[time];
            yield return new WaitForSeconds(delay);
            AudioManager.instance.PlayOneShot(tickSound, 1, AudioManager.AudioType.FX);
            time++;
        }
        time = 0;
        image.sprite = timeSprites[timeSprites.Length - 1];

        AchievementsManager.instance.ProgressAchievement(AchievementsManager.AchievementsType.ParkCar,1);

        tweens[0] = image.DOFade(0,0.5f);
        // Deactivating after the tween triggers OnDisable and therefore StopTimer, which resets
        // the scale.
        tweens[1] = transform.DOScale(1.5f, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
        // Cleared here so StartTimer can begin a new countdown even before the fade has finished.
        isCounting = false;
        AudioManager.instance.PlayOneShot(completeSound, 1, AudioManager.AudioType.FX);
        if (onComplete != null)
        {
            onComplete();
        }

    }
}
