/*
 * Tints the fog material, the background and the two gradient images. Start, which RESET_GAME also
 * runs, applies the starting atmosphere color. Each PLAYER_MOVE blends between neighbouring
 * atmosphereColors entries according to the platform id, tweening over 0.2 seconds with DOTween.
 * The gradients always use the same color with alpha 125, darkened through
 * ChangeColorBrightness(-0.37f).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour
{
    public static ColorManager instance;

    public Color32[] sliderColors;
    public Color32[] dangerColors;

    public Color32[] colors;
    public Color32[] frontColors;
    public Color32[] sideColors;
    public Color32[] atmosphereColors;
    public Color32 startingAtmosphereColor;
    public Material platformFogMaterial;
    public Image backgroundImage;
    public Image topGradientImage;
    public Image bottomGradientImage;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Subscribe(Events.RESET_GAME, OnResetGame);
    }

    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Unsubscribe(Events.RESET_GAME, OnResetGame);
    }

    void OnResetGame(Model obj)
    {
        // Calls Start again to restore the starting colors.
        Start();
    }
    void Start()
    {
        platformFogMaterial.color = startingAtmosphereColor;
        backgroundImage.color = startingAtmosphereColor;
        Color32 startingGradientColor = startingAtmosphereColor;
        startingGradientColor.a = 125;
        startingGradientColor = startingGradientColor.ChangeColorBrightness(-0.37f);
        topGradientImage.color = startingGradientColor;
        bottomGradientImage.color = startingGradientColor;
    }

    void OnPlayerMove(Model obj)
    {
        OnPlayerMoveModel playerMoveModel = (OnPlayerMoveModel)obj;
        int colorSteps = 30;
        // With 30 platforms per color and 4 colors, the cycle is 120. For platform 75: index 75,
        // blend (75%30)/30 = 0.5, source entry 2 and target (105%120)/30 = 3. For platform 110 the
        // target is (140%120)/30 = 0, so the last color wraps back to the first.
        int selectedPlatformId = playerMoveModel.platformId % (instance.atmosphereColors.Length * colorSteps);
        float colorIteration = (float)(selectedPlatformId % colorSteps) / colorSteps;
        Color32 newColor = CalculateColor(instance.atmosphereColors[selectedPlatformId / colorSteps], instance.atmosphereColors[((playerMoveModel.platformId + colorSteps) % (instance.atmosphereColors.Length * colorSteps) / colorSteps)], colorIteration);

        platformFogMaterial.DOColor(newColor, 0.2f);
        backgroundImage.DOColor(newColor, 0.2f);

        newColor.a = 125;
        newColor = newColor.ChangeColorBrightness(-0.37f);
        topGradientImage.DOColor(newColor, 0.2f);
        bottomGradientImage.DOColor(newColor, 0.2f);
    }

    void OnDifficultyChanged(Model obj)
    {
        // At difficulty level 0 the colors stay as they are.
        if (GameManager.instance.difficultyLevel == 0)
        {
            return;
        }

        Color32 newColor = colors[Random.Range(0, colors.Length)];
        // Picks again until the color differs from the current background, so the change can be
        // seen.
        while(newColor == backgroundImage.color)
        {
            newColor = colors[Random.Range(0, colors.Length)];
        }

        platformFogMaterial.DOColor(newColor, 2);
        backgroundImage.DOColor(newColor, 2);

        newColor.a = 125;
        newColor = newColor.ChangeColorBrightness(-0.37f);
        topGradientImage.DOColor(newColor, 2f);
        bottomGradientImage.DOColor(newColor, 2f);
    }

    /// <summary>
    /// Mathf.Lerp clamps iteration to 0..1, and the byte cast truncates: lerping 0 to 255 at 0.5
    /// gives 127. Alpha is always 255.
    /// </summary>
    public Color32 CalculateColor(Color32 source, Color32 target, float iteration)
    {
        return new Color32
            (
                (byte)Mathf.Lerp(source.r, target.r, iteration),
                (byte)Mathf.Lerp(source.g, target.g, iteration),
                (byte)Mathf.Lerp(source.b, target.b, iteration),
                255
            );
    }
}
