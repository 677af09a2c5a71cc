// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIFont, UIAtlas):
// they keep text, sprite, colour, alpha, depth and size; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: cached object and transform, alpha.</summary>
public abstract partial class UIRect : MonoBehaviour
{
	GameObject mGo;
	Transform mTrans;
	protected bool mChanged = true;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public abstract float alpha { get; set; }
	/// <summary>The nearest rect above this one.</summary>
	public UIRect parent { get { Transform t = cachedTransform.parent; return t != null ? NGUITools.FindInParents<UIRect>(t) : null; } }

	/// <summary>Anchors are not kept by the stand-in: the rect is only marked for a new layout.</summary>
	public virtual void UpdateAnchors() { mChanged = true; }
}

/// <summary>A rectangle with colour, depth and size.</summary>
public partial class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;
	protected Texture mMainTexture;
	protected Material mMaterial;
	public bool mGray = false;
	/// <summary>Grey level packed by callers as an int (alpha * 1000).</summary>
	public int GrayVlaue = 0;

	public bool isChanged { get { return mChanged; } }
	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
	public override float alpha { get { return mColor.a; } set { if (mColor.a != value) { mColor.a = value; mChanged = true; } } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }
	public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; mChanged = true; } } }
	public int width { get { return mWidth; } set { value = Mathf.Max(2, value); if (mWidth != value) { mWidth = value; mChanged = true; } } }
	public int height { get { return mHeight; } set { value = Mathf.Max(2, value); if (mHeight != value) { mHeight = value; mChanged = true; } } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public virtual Texture mainTexture { get { return mMainTexture; } set { mMainTexture = value; mChanged = true; } }
	public virtual Material material { get { return mMaterial; } set { mMaterial = value; mChanged = true; } }
	/// <summary>Whether the widget is drawn: enabled, active, not transparent, inside its panel's clip region.</summary>
	public bool isVisible
	{
		get
		{
			if (!enabled || !gameObject.activeInHierarchy || mColor.a < 0.001f) return false;
			UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
			return p == null || (p.alpha >= 0.001f && p.IsVisible(this));
		}
	}
	public bool Gray { get { return mGray; } set { if (mGray != value) { mGray = value; mChanged = true; } } }

	public virtual void MarkAsChanged() { mChanged = true; }
	public virtual void MakePixelPerfect() { Vector3 p = cachedTransform.localPosition; cachedTransform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z)); }

	/// <summary>Pivot as a 0..1 offset: (0,1) is top-left.</summary>
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>Makes the box collider cover the widget.</summary>
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector3[] c = localCorners;
		box.center = new Vector3((c[0].x + c[2].x) * 0.5f, (c[0].y + c[2].y) * 0.5f, box.center.z);
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}
}

/// <summary>Text widget: text, font size, effect and overflow; sizes come from NGUIText's layout.</summary>
public partial class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	/// <summary>Font set for English text by the language screens.</summary>
	public static UIFont FontEn;
	/// <summary>Name of the dynamic font the hall scenes switch to.</summary>
	public static string ChangeName;

	string mText = "";
	int mFontSize = 16;
	UIFont mFont;
	Effect mEffectStyle = Effect.None;
	Color mEffectColor = Color.black;
	Vector2 mEffectDistance = Vector2.one;
	Overflow mOverflow = Overflow.ShrinkContent;
	NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	int mSpacingX = 0;
	int mSpacingY = 0;
	Vector2 mPrinted = Vector2.zero;

	public string text
	{
		get { return mText; }
		set { value = value ?? ""; if (mText != value) { mText = value; MarkAsChanged(); ProcessText(); } }
	}
	public int fontSize { get { return mFontSize; } set { value = Mathf.Clamp(value, 0, 256); if (mFontSize != value) { mFontSize = value; MarkAsChanged(); ProcessText(); } } }
	int mMaxLineCount = 0;
	/// <summary>Most lines shown; 0 means no limit.</summary>
	public int maxLineCount { get { return mMaxLineCount; } set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(0, value); ProcessText(); } } }
	/// <summary>Older name of bitmapFont.</summary>
	public UIFont font { get { return bitmapFont; } set { bitmapFont = value; } }
	public UIFont bitmapFont { get { return mFont; } set { if (mFont != value) { mFont = value; if (value != null && mFontSize == 16 && value.defaultSize > 0) mFontSize = value.defaultSize; MarkAsChanged(); } } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; MarkAsChanged(); } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; MarkAsChanged(); } }
	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; MarkAsChanged(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; ProcessText(); } } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; MarkAsChanged(); } }
	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; ProcessText(); } }
	public int spacingY { get { return mSpacingY; } set { mSpacingY = value; ProcessText(); } }
	public int effectiveSpacingY { get { return mSpacingY; } }
	/// <summary>Older name of the width limit: 0 means no limit.</summary>
	public int lineWidth { get { return mOverflow == Overflow.ResizeFreely ? 0 : width; } set { if (value > 0) { mOverflow = Overflow.ResizeHeight; width = value; } else mOverflow = Overflow.ResizeFreely; ProcessText(); } }
	/// <summary>Size of the printed text in pixels.</summary>
	public Vector2 printedSize { get { if (mChanged) ProcessText(); return mPrinted; } }
	/// <summary>Printed size in units of the font size.</summary>
	public Vector2 relativeSize { get { Vector2 p = printedSize; return mFontSize > 0 ? p / mFontSize : Vector2.zero; } }

	/// <summary>Pushes this label's settings into NGUIText.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.spacingX = mSpacingX;
		NGUIText.spacingY = mSpacingY;
		NGUIText.alignment = mAlignment;
		NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : width;
		NGUIText.rectHeight = (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ? 1000000 : height;
		NGUIText.pivotOffsetX = pivotOffset.x;
		NGUIText.maxLines = mMaxLineCount;
	}

	/// <summary>Lays the text out and resizes the widget as the overflow method asks.</summary>
	public void ProcessText()
	{
		UpdateNGUIText();
		string final;
		NGUIText.WrapText(mText, out final, false);
		mPrinted = NGUIText.CalculatePrintedSize(final);
		if (mOverflow == Overflow.ResizeFreely)
		{
			mWidth = Mathf.Max(2, Mathf.RoundToInt(mPrinted.x));
			mHeight = Mathf.Max(2, Mathf.RoundToInt(mPrinted.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			mHeight = Mathf.Max(2, Mathf.RoundToInt(mPrinted.y));
		}
		mChanged = false;
	}

	/// <summary>Wraps text into this label's width within the given height; false when it doesn't all fit.</summary>
	public bool Wrap(string text, out string final, int height)
	{
		UpdateNGUIText();
		NGUIText.rectHeight = height;
		return NGUIText.WrapText(text, out final, false);
	}

	public override void MakePixelPerfect()
	{
		ProcessText();
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
		{
			mWidth = Mathf.Max(2, Mathf.RoundToInt(mPrinted.x));
			mHeight = Mathf.Max(2, Mathf.RoundToInt(mPrinted.y));
		}
		base.MakePixelPerfect();
	}

	/// <summary>Lines the whole text wraps into at this label's width, whatever its height (the game's own addition to NGUI).</summary>
	public int Label_TotalLineNum()
	{
		UpdateNGUIText();
		NGUIText.rectHeight = 1000000;
		NGUIText.maxLines = 0;
		string final;
		NGUIText.WrapText(text, out final, false);
		return string.IsNullOrEmpty(final) ? 0 : final.Split('\n').Length;
	}

	/// <summary>Height of one printed line: the font size and the line spacing.</summary>
	public float Label_HeightPerLine()
	{
		UpdateNGUIText();
		NGUIText.Update(false);
		return NGUIText.finalLineHeight;
	}
}

/// <summary>Base of sprites and textures: the fill amount.</summary>
public partial class UIBasicSprite : UIWidget
{
	protected float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; mChanged = true; } } }
}

/// <summary>A sprite from an atlas, by name.</summary>
public partial class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	string mSpriteName;
	/// <summary>Width of one tile of a tiled bar, as a fraction of the whole.</summary>
	public float TileWidth = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; mChanged = true; } } }
	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; mChanged = true; } } }
	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : mMaterial; } set { mMaterial = value; } }
	public override Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : mMainTexture; } set { mMainTexture = value; } }
	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp != null) { width = sp.width; height = sp.height; }
		base.MakePixelPerfect();
	}
}

/// <summary>A widget that shows a whole texture.</summary>
public partial class UITexture : UIBasicSprite
{
	/// <summary>Per-widget material copy that shaders' grey/offset values are set on.</summary>
	public Material DynamicMat;

	public override void MakePixelPerfect()
	{
		Texture t = mainTexture;
		if (t != null) { width = t.width; height = t.height; }
		base.MakePixelPerfect();
	}
}

/// <summary>One sprite of an atlas: name and size.</summary>
public partial class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

/// <summary>An atlas: a material and its named sprites.</summary>
public partial class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public bool premultipliedAlpha;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < spriteList.Count; ++i)
			if (spriteList[i] != null && spriteList[i].name == name) return spriteList[i];
		return null;
	}
}

/// <summary>A bitmap font: its default size and atlas.</summary>
public partial class UIFont : MonoBehaviour
{
	public int defaultSize = 16;
	public UIAtlas atlas;
	public Material material;
}
