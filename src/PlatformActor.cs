/*
 * Visual side of one path platform. On PLAYER_MOVE it presses down the platform the player lands
 * on and lifts the others back, and it culls itself once it lies more than 50 ids behind the
 * enemy. On a "fall" HIT it lifts itself back. ChangeColorToLevel tints its faces by id, blending
 * between consecutive ColorManager palette entries every ten platforms.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class PlatformActor : MonoBehaviour
{
    public Platform platform;
    public TextMeshPro textmesh;
    public MeshRenderer topSprite;
    public MeshRenderer sideSprite;
    public MeshRenderer frontSprite;
    public GameObject fogFront;
    public GameObject fogRear;

    private void OnEnable()
    {
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Subscribe(Events.HIT, OnHit);
    }

    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Unsubscribe(Events.HIT, OnHit);
    }

    private void OnDifficultyChange(Model obj)
    {
    }

    private void OnHit(Model obj)
    {
        OnHitModel onHitModel = (OnHitModel)obj;
        if (onHitModel.hit == "fall")
        {
            if (transform.position.y != 0)
            {
                transform.DOMoveY(0, 0.2f);
                fogRear.transform.DOScaleY(0.87f, 0.2f);
                fogFront.transform.DOScaleY(0.87f, 0.2f);
            }
        }
    }

    private void OnPlayerMove(Model obj)
    {
        OnPlayerMoveModel onPlayerMoveModel = (OnPlayerMoveModel)obj;
        var enemyCurOrderId = GameManager.instance.Enemy.currentId;

        // With the enemy at id 120, every platform with an id below 70 is removed from
        // PathManager's list and pooled.
        if (platform.id < enemyCurOrderId - 50)
        {
            PathManager.instance.platformList.Remove(platform);
            MonoSingleton<ObjectPoolManager>.Instance.ReturnObjectToPool(gameObject);
        }

        // Matches the platform at the player's new grid order (Unity compares vectors with a small
        // tolerance). That platform sinks to y -0.1, its fog grows, and its text turns white after
        // 0.3 s.
        if (onPlayerMoveModel.order == transform.position)
        {
            DOVirtual.DelayedCall(0.3f, () =>
            {
                textmesh.DOColor(Color.white, 0.3f);
            });
            transform.DOMoveY(-0.1f, 0.2f);
            fogRear.transform.DOScaleY(1.2f, 0.2f);
            fogFront.transform.DOScaleY(1.2f, 0.2f);
        }
        else
        {
            // Any platform not at y 0, such as the one pressed on the previous move, returns to 0
            // and its fog to 0.87.
            if(transform.position.y != 0)
            {
                transform.DOMoveY(0, 0.2f);
                fogRear.transform.DOScaleY(0.87f, 0.2f);
                fogFront.transform.DOScaleY(0.87f, 0.2f);
            }
        }
    }

    public void ChangeColorToLevel()
    {
        int levelMultiplier = 10;
        // With 4 colors the cycle is 40 ids. Id 57 gives index 17: base color 1, blend 0.7 toward
        // color 2. Id 37 gives base 3, and its next index is (47 % 40) / 10 = 0, so the last color
        // wraps to the first.
        var platformColorIndex = (platform.id % (ColorManager.instance.colors.Length * levelMultiplier));
        var colorBlend = (float)(platformColorIndex%levelMultiplier)/levelMultiplier;

        Color32 color = CalculateColor(ColorManager.instance.colors[platformColorIndex/ levelMultiplier],
                                ColorManager.instance.colors[((platform.id+levelMultiplier) % (ColorManager.instance.colors.Length * levelMultiplier)) / levelMultiplier],
                                colorBlend);

        // The same index and blend are reused for the front and side palettes.
        Color32 frontColor = CalculateColor(ColorManager.instance.frontColors[platformColorIndex / levelMultiplier],
                                ColorManager.instance.frontColors[((platform.id + levelMultiplier) % (ColorManager.instance.frontColors.Length * levelMultiplier)) / levelMultiplier],
                                colorBlend);

        Color32 sideColor = CalculateColor(ColorManager.instance.sideColors[platformColorIndex / levelMultiplier],
                                ColorManager.instance.sideColors[((platform.id + levelMultiplier) % (ColorManager.instance.sideColors.Length * levelMultiplier)) / levelMultiplier],
                                colorBlend);

        topSprite.material.color = color;
        frontSprite.material.color = frontColor;
        sideSprite.material.color = sideColor;
        // The text follows the top color through ChangeColorBrightness(0.2f); the zero-duration
        // DOColor applies it at once.
        textmesh.DOColor(color.ChangeColorBrightness(0.2f), 0);
    }

    /// <summary>
    /// Linear blend per channel, truncated to a byte, with alpha fixed at 255; for example, r
    /// 100→200 at 0.7 gives 170.
    /// </summary>
    public Color32 CalculateColor(Color32 source, Color32 target, float iteration)
    {
        return new Color32((byte)Mathf.Lerp(source.r, target.r, iteration),
                            (byte)Mathf.Lerp(source.g, target.g, iteration),
                            (byte)Mathf.Lerp(source.b, target.b, iteration),
                            255);
    }
}
