using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void FirstRunLoadsToHundredPercentThenContinueOpensTheHistory()
    {
        Start();
        Assert.False(Obj("ButtonDreamfly").activeSelf);
        Run(5f);
        Assert.Equal("100%", Get<TMPro.TextMeshProUGUI>("TextBar").text);
        Assert.True(Obj("ButtonDreamfly").activeInHierarchy);
        Assert.True(Get<Button>("ButtonDreamfly").interactable);

        Do("click ButtonDreamfly");
        Assert.Equal(2, Scene);
    }
}
