// Tests of the UI kit pieces: runtime atlases (DynamicAtlas), the animation helper's short forms and the
// UI string ids.
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

[Collection("UiTests")]
public class UikitTests
{
    public UikitTests()
    {
        Engine.Reset();
    }

    static Texture2D Tex(string name, int w, int h, Color c)
    {
        var tex = new Texture2D(w, h);
        tex.name = name;
        var pixels = new Color[w * h];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = c;
        tex.SetPixels(pixels);
        return tex;
    }

    static Color SpritePixel(UIAtlas atlas, string sprite)
    {
        UISpriteData sd = atlas.GetSprite(sprite);
        var tex = (Texture2D)atlas.spriteMaterial.mainTexture;
        return tex.GetPixel(sd.x + sd.width - 1, tex.height - sd.y - sd.height);
    }

    [Fact]
    public void DynamicAtlasAddsSpritesToTheSameAtlasKeepingTheOldOnes()
    {
        DynamicAtlas atlases = TSingleton<DynamicAtlas>.GetInstance();
        Assert.True(atlases.CreateOrUpdateAtlas("UikitAtlas", new[] { Tex("hero_1", 4, 2, Color.red) }));
        UIAtlas atlas = atlases.GetAtlas("UikitAtlas");
        Assert.Equal(4, atlas.GetSprite("hero_1").width);
        Assert.Equal(2, atlas.GetSprite("hero_1").height);

        Assert.True(atlases.CreateOrUpdateAtlas("UikitAtlas", new[] { Tex("hero_2", 3, 3, Color.blue), Tex("hero_1", 2, 2, Color.green) }));
        Assert.Same(atlas, atlases.GetAtlas("UikitAtlas"));
        Assert.Equal(2, atlas.spriteList.Count);
        Assert.Equal(Color.blue, SpritePixel(atlas, "hero_2"));
        Assert.Equal(Color.green, SpritePixel(atlas, "hero_1"));
        Assert.Equal(2, atlas.GetSprite("hero_1").width);

        Assert.False(atlases.CreateOrUpdateAtlas("UikitAtlas", null));
        atlases.ClearAtlas("UikitAtlas");
        Assert.Null(atlases.GetAtlas("UikitAtlas"));
    }

    [Fact]
    public void DynamicAtlasClonesOnlyTheListedSprites()
    {
        DynamicAtlas atlases = TSingleton<DynamicAtlas>.GetInstance();
        atlases.CreateOrUpdateAtlas("UikitSource", new[] { Tex("a", 2, 2, Color.red), Tex("b", 5, 1, Color.blue) });
        UIAtlas source = atlases.GetAtlas("UikitSource");

        Assert.False(atlases.CloneAtlas("UikitClone", source, new List<string>()));
        Assert.Null(atlases.GetAtlas("UikitClone"));
        Assert.True(atlases.CloneAtlas("UikitClone", source, new List<string> { "b", "missing" }));
        UIAtlas clone = atlases.GetAtlas("UikitClone");
        Assert.Single(clone.spriteList);
        Assert.Equal(Color.blue, SpritePixel(clone, "b"));
        atlases.ClearAllAtlas();
        Assert.Null(atlases.GetAtlas("UikitSource"));
    }

    [Fact]
    public void AnimationHelperPlaysForwardAtNormalSpeedUnlessToldOtherwise()
    {
        // The league sign-up panel's Animation, which the panel plays forward as it shows and back as it hides; its clip
        // is blank in the view (the art is not kept): here it is 2 s long.
        TestScene.CodeUpdateManager();
        Animation anim = TestScene.View("UIPrefab/LeagueSignUpPanel").transform.Find("LeagueSignUp").GetComponent<Animation>();
        anim.GetClip("LeagueSignUp").length = 2f;

        UIAnimationHelper.Instance.PlayAnimation(anim, "LeagueSignUp");
        Assert.Equal(1f, anim["LeagueSignUp"].speed);
        Assert.Equal(0f, anim["LeagueSignUp"].time);
        Assert.True(anim.IsPlaying("LeagueSignUp"));

        UIAnimationHelper.Instance.PlayAnimation(anim, "LeagueSignUp", false, 2f);
        Assert.Equal(-2f, anim["LeagueSignUp"].speed);
        Assert.Equal(2f, anim["LeagueSignUp"].time);
    }

    [Fact]
    public void MixedTextFindsTheTagsPlaceAfterColourMarkupALineBreakAndAWrap()
    {
        // A cost text's money tag, swapped for spaces, after a coloured word, a line break and a line that wraps
        // (20-point font: 10 a letter, 6 letters a line in a 60-wide label).
        UILabel label = new GameObject("Text").AddComponent<UILabel>();
        label.fontSize = 20;
        label.width = 60;
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        string text = "[ff0000]Cost[-]\nabcdefgh   c";
        MixGraphicText.ProcessShowText(label, text);
        Vector3 a = MixGraphicText.GetCharPositionByIndex(text.IndexOf('a'));
        Vector3 g = MixGraphicText.GetCharPositionByIndex(text.IndexOf('g'));
        Vector3 tag = MixGraphicText.GetCharPositionByIndex(text.IndexOf(' '));
        Assert.Equal(a.y - 20f, g.y, 3);
        Assert.Equal(g.y, tag.y, 3);
        Assert.Equal(g.x + 20f, tag.x, 3);

        // The message dialog's own measure finds the same place.
        TestScene.CodeUpdateManager();
        MessageCheckPanel dialog = TestScene.View("UIPrefab/MessageCheckPanel").GetComponent<MessageCheckPanel>();
        Assert.Equal(tag, dialog.GetWordPositionInLabel(label, text, text.IndexOf(' ')));
    }
}
