/*
 * Holds the widgets of one currency reward entry and slides it in from the left. The Configure
 * overloads chain from the most arguments to the fewest. Each sets its own part and then the
 * amount text, so the icon and currency type persist until replaced. AnimateOnScreen starts a
 * coroutine on this component that fades in and moves the container over time.
 */
using System;
using System.Collections;
using UnityEngine;
using iGUI;
using System.Collections.Generic;

[Serializable]
public class NexusCurrencyRewardElements : MonoBehaviour
{
    public iGUIContainer MainContainer;
    public iGUIImage CurrencyIcon;
    public iGUILabel CurrencyAmount;
    [SerializeField]
    private CurrencyEnum _currencyType;
    public bool IsVisible
    {
        get
        {
            return MainContainer.isVisible();
        }
    }
    public CurrencyEnum CurrencyType
    {
        get
        {
            return _currencyType;
        }
    }

    public iGUIElement CurrencySpawnPoint
    {
        get
        {
            return CurrencyIcon;
        }
    }

    public void Configure(int amount)
    {
        // Shows the amount with a leading plus, so 25 becomes "+25".
        CurrencyAmount.label.text = "+" + amount;
    }

    public void Configure(int amount, CurrencyEnum currencyType)
    {
        _currencyType = currencyType;
        Configure(amount);
    }

    public void Configure(Texture texture, int amount, CurrencyEnum currencyType)
    {
        CurrencyIcon.image = texture;
        Configure(amount, currencyType);
    }

    public void AnimateOnScreen(float delayInSeconds, float speed, Action completedCallback = null)
    {
        StartCoroutine(AnimateOnScreenCoroutine(delayInSeconds, speed, completedCallback));
    }

    private IEnumerator AnimateOnScreenCoroutine(float delayInSeconds, float speed, Action completedCallback)
    {
        // The container's current x becomes the target, so it must already sit at its final place
        // when the call is made. speed serves as the duration. With x 300 and speed 0.5, after
        // 0.25 seconds the container is at 150 with opacity 0.5. A speed of zero or less skips the
        // loop and snaps to the end.
        float endPosition = MainContainer.positionAndSize.x;
        float remainingTime = speed;
        float totalTime = remainingTime;

        MainContainer.setPosition(new Vector2(0, MainContainer.positionAndSize.y));
        MainContainer.setOpacity(0f);

        yield return new WaitForSeconds(delayInSeconds);

        while (remainingTime > 0)
        {
            MainContainer.setPosition(new Vector2(endPosition * ((totalTime - remainingTime) / totalTime), MainContainer.positionAndSize.y));
            MainContainer.setOpacity((totalTime - remainingTime) / totalTime);
            yield return null;
            remainingTime -= Time.deltaTime;
        }

        MainContainer.setPosition(new Vector2(endPosition, MainContainer.positionAndSize.y));
        MainContainer.setOpacity(1f);

        if (completedCallback != null)
        {
            completedCallback();
        }
    }
}
