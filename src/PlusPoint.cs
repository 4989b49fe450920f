/*
 * Adds points to the score and shows a floating +points label at the player whenever animate is
 * called during a round. The award is the stored level, doubled and shown in red when the previous
 * award came less than 1.5 seconds earlier. The label then scales up, rises one unit, grows a
 * little and shrinks to nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlusPoint : MonoBehaviour
{
    public TextMesh txt;

    public void animate()
    {
        // Kills running tweens and coroutines first, so a quick repeat restarts the animation from
        // scratch.
        transform.DOKill();
        StopCoroutine(activeRoutine());
        StopAllCoroutines();

        if(GameManager.isRunning) StartCoroutine(activeRoutine());
    }

    IEnumerator activeRoutine(bool isDouble = false)
    {
        // Uses real time since startup, so time scale does not matter; awards at 10.0 s and 11.2 s
        // give 1.2, which doubles level 3 to 6.
        float time_passed = Time.realtimeSinceStartup - GameManager.last_attached_time;
        GameManager.last_attached_time = Time.realtimeSinceStartup;

        yield return new WaitForEndOfFrame();

        int level = SaveLoadManager.getLevel();

        if (time_passed < 1.5f)
        {
            level *= 2;
        }

        GameManager.score += level;
        txt.text = "+" + level;

        if (time_passed < 1.5f)
        {
            txt.color = Color.red;
        }
        else
        {
            txt.color = Color.black;
        }

        transform.position = PlayerController.instance.gameObject.transform.position;
        transform.localScale = Vector3.zero;

        transform.DOScale(0.066f, 0.33f);
        float start_y = transform.position.y;

        transform.DOMoveY(start_y + 1f, 0.33f);
        yield return new WaitForSeconds(0.33f);

        transform.DOScale(0.08f, 0.2f);
        yield return new WaitForSeconds(0.2f);

        transform.DOScale(0f, 0.33f);

    }
}
