// Stands in for NGUI, the UI toolkit: a small working replacement, written from the scripts' calls.
// The widgets: UIWidget, UIBasicSprite, UISprite, UITexture, UILabel. A widget keeps its look (colour,
// depth, size); OnFill gives its geometry (a texture's quad), as NGUI's panel would collect it for
// drawing. Nothing is drawn here.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	protected bool mChanged = true;
	protected Color mColor = Color.white;
	protected int mDepth;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected Material mMaterial;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = Mathf.Clamp01(value); color = c; }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public void SetDimensions(int w, int h)
	{
		w = Math.Max(w, 0);
		h = Math.Max(h, 0);
		if (w == mWidth && h == mHeight) return;
		mWidth = w;
		mHeight = h;
		MarkAsChanged();
	}

	public virtual Material material
	{
		get { return mMaterial; }
		set { if (mMaterial != value) { mMaterial = value; MarkAsChanged(); } }
	}

	public virtual Texture mainTexture
	{
		get { Material m = material; return m != null ? m.mainTexture : null; }
		set { Material m = material; if (m != null) { m.mainTexture = value; MarkAsChanged(); } }
	}

	/// Puts the widget on whole units; widgets with a source image also take its pixel size.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), p.z);
	}

	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	/// Adds the widget's vertices, texture coordinates and colours. A plain widget draws nothing.
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
	}

	// Adds one quad of the widget's size around its centre, with the given texture rectangle and
	// colours for the top and bottom edges.
	protected void FillQuad(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols,
		Rect uv, Color top, Color bottom)
	{
		float hw = mWidth * 0.5f, hh = mHeight * 0.5f;
		verts.Add(new Vector3(-hw, -hh, 0f));
		verts.Add(new Vector3(-hw, hh, 0f));
		verts.Add(new Vector3(hw, hh, 0f));
		verts.Add(new Vector3(hw, -hh, 0f));
		uvs.Add(new Vector2(uv.x, uv.y));
		uvs.Add(new Vector2(uv.x, uv.y + uv.height));
		uvs.Add(new Vector2(uv.x + uv.width, uv.y + uv.height));
		uvs.Add(new Vector2(uv.x + uv.width, uv.y));
		cols.Add(bottom);
		cols.Add(top);
		cols.Add(top);
		cols.Add(bottom);
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	protected Type mType = Type.Simple;
	protected bool mApplyGradient;
	protected Color mGradientTop = Color.white;
	protected Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; MarkAsChanged(); } }
	}

	// The widget colour, tinted by the gradient when it is on.
	protected Color EdgeColor(bool top)
	{
		if (!mApplyGradient) return mColor;
		Color g = top ? mGradientTop : mGradientBottom;
		return new Color(mColor.r * g.r, mColor.g * g.g, mColor.b * g.b, mColor.a * g.a);
	}

}

/// A sprite of an atlas, by name.
public class UISprite : UIBasicSprite
{
	protected UIAtlas mAtlas;
	protected string mSpriteName = string.Empty;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { value = value ?? string.Empty; if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
	}

	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
		set { Debug.LogWarning("UISprite: the material comes from the atlas; set the atlas instead"); }
	}

	/// The atlas entry this sprite shows, or null.
	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sd = GetAtlasSprite();
		if (sd != null) SetDimensions(sd.width, sd.height);
	}

}

/// A whole texture: set directly, or the main texture of its material.
public class UITexture : UIBasicSprite
{
	protected Texture mTexture;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMaterial != null ? mMaterial.mainTexture : null;
		}
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}

	public override Material material
	{
		get { return mMaterial; }
		set { if (mMaterial != value) { mMaterial = value; MarkAsChanged(); } }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null) SetDimensions(tex.width, tex.height);
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mainTexture == null) return;
		FillQuad(verts, uvs, cols, new Rect(0f, 0f, 1f, 1f), EdgeColor(true), EdgeColor(false));
	}
}

/// Text in a font. Resizing overflow modes size the widget from the text (an estimate: half the font
/// size per character, one font size per line), as no glyphs are measured here.
public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline, Outline8 }

	protected string mText = string.Empty;
	protected Font mFont;
	protected int mFontSize = 16;
	protected Overflow mOverflow = Overflow.ShrinkContent;

	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { value = value ?? string.Empty; if (mText != value) { mText = value; Resize(); MarkAsChanged(); } }
	}

	public Font trueTypeFont
	{
		get { return mFont; }
		set { if (mFont != value) { mFont = value; MarkAsChanged(); } }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { value = Math.Max(value, 0); if (mFontSize != value) { mFontSize = value; Resize(); MarkAsChanged(); } }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { if (mOverflow != value) { mOverflow = value; Resize(); MarkAsChanged(); } }
	}

	protected void Resize()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		string[] lines = mText.Split('\n');
		int longest = 0;
		foreach (string l in lines) longest = Math.Max(longest, l.Length);
		int h = lines.Length * mFontSize;
		int w = mOverflow == Overflow.ResizeFreely ? Mathf.CeilToInt(longest * mFontSize * 0.5f) : mWidth;
		SetDimensions(w, h);
	}
}
