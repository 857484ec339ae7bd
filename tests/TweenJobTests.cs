/*
 * Drives simulated time with Host.Advance and samples alpha and fill values partway through and
 * after each animation.
 */
using UnityEngine;
using Xunit;

public class TweenJobTests
{
    [Fact]
    public void InstantMessageFadesInAndOutAndIsHidden()
    {
        Play.Boot();
        CommonManager common = CommonManager.GetInstance();

        common.ShowInstantMessage("テスト");
        Host.Advance(0.05f);
        // At 0.05 s the alpha must lie strictly between 0 and the target 180/255 (about 0.706),
        // which shows the fade is still running.
        Assert.InRange(common.txtInstantMessage.color.a, 0.01f, 180f / 255 - 0.01f);
        Host.Advance(1.2f);
        // At 1.25 s the fade-in has ended, with the alpha compared to three decimal places.
        Assert.Equal(180f / 255, common.imgInstantMessage.color.a, 3);
        Assert.True(common.imgInstantMessage.gameObject.activeSelf);
        Assert.Equal("テスト", common.txtInstantMessage.text);

        // At 5.05 s in total, the message has faded out, been hidden and had its text cleared.
        Host.Advance(3.8f);
        Assert.False(common.imgInstantMessage.gameObject.activeSelf);
        Assert.Equal(string.Empty, common.txtInstantMessage.text);
        Play.NoErrors();
    }

    [Fact]
    public void SceneChangeFillsTheLoadingImageAndTheNextSceneDrainsIt()
    {
        Play.Boot();
        CommonManager common = CommonManager.GetInstance();

        Host.Find<TitleManager>().OnTitleTap_Clicked();
        Host.Advance(0.05f);
        Assert.True(common.loadingObjects.activeSelf);
        Assert.InRange(common.imgLoading.fillAmount, 0.01f, 0.99f);

        // Steps one 1/30 s frame at a time, for at most 60 frames (two seconds), so the wait stops
        // as soon as the opening scene exists.
        for (int frame = 0; frame < 60 && Host.Find<OpeningManager>() == null; frame++)
        {
            Host.Advance(1 / 30f);
        }
        Host.Advance(0.1f);
        Assert.NotNull(Host.Find<OpeningManager>());
        Assert.True(common.loadingObjects.activeSelf);
        Assert.InRange(common.imgLoading.fillAmount, 0.01f, 0.99f);

        Host.Advance(0.6f);
        Assert.False(common.loadingObjects.activeSelf);
        Assert.Equal(0, common.imgLoading.fillAmount);
    }
}
