/*
 * Builds an NGUI texture mesh for a polyline. OnFill emits one lineWidth-wide quad per segment
 * between consecutive points, with the texture stretched along the whole line. Joins are mitered
 * by intersecting each segment's offset edges with the next segment's, using RotateVector for the
 * perpendiculars and GetCrossPoint for the meeting corners. Each quad starts from the previous
 * quad's end corners, so adjacent segments share an edge.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Line Renderer")]
public class UILineRenderer : UITexture
{
	[SerializeField] internal float centerY = 0.0f;
	[SerializeField] internal float lineWidth = 10f;
	/// <summary>
	/// Local widget-space points; every fill overwrites their z with the transform's local z.
	/// </summary>
	[SerializeField] internal Vector3[] points = new Vector3[0];

	public override void MarkAsChanged()
	{
		base.MarkAsChanged();
		mChanged = true;
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;

		if (tex != null) {
			if ( points.Length <= 1 ) return;
			Rect region = NGUIMath.ConvertToTexCoords(new Rect(0,0,tex.width,tex.height), tex.width, tex.height);
			int index = 0;
			Vector3 op1 = Vector3.zero;
			Vector3 op2 = Vector3.zero;
			points[0].z = this.transform.localPosition.z;
			// Width is kept within 1..100 and stored back, so 0 becomes 1 and 250 becomes 100.
			lineWidth = Mathf.Clamp(lineWidth, 1f, 100f);

			for ( int i = 1; i < points.Length; i++ ) {
				points[i].z = this.transform.localPosition.z;
				Vector3 p1 = points[i-1];
				Vector3 p2 = points[i];
				// The last segment uses its own end as the next point, which gives it a square end
				// instead of a join.
				Vector3 p3 = i < points.Length-1 ? points[i+1] : points[i]; 
				p1.z = p2.z = p3.z = this.transform.localPosition.z;

				// Rotating the half-width direction by -90 and 90 degrees gives the two side
				// offsets. For a segment from (0,0) to (10,0) with width 10, v11 is (0,-5) and v12
				// is (0,5).
				Vector3 v11 = p1 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, -90);
				Vector3 v12 = p1 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, 90);
				Vector3 v21 = p2 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, 90);
				Vector3 v22 = p2 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, -90);

				Vector3 v31 = p2 + RotateVector((p3 - p2).normalized * lineWidth * 0.5f, -90);
				Vector3 v32 = p2 + RotateVector((p3 - p2).normalized * lineWidth * 0.5f, 90);
				Vector3 v42 = p3 + RotateVector((p3 - p2).normalized * lineWidth * 0.5f, 90);
				Vector3 v41 = p3 + RotateVector((p3 - p2).normalized * lineWidth * 0.5f, -90);
				// Where the line continues, the far corners move to where this segment's edges
				// meet the next segment's edges.
				if ( p3 != p2 ) {
					v21 = GetCrossPoint(v12, v21, v32, v42);
					v22 = GetCrossPoint(v11, v22, v31, v41);
				}
				
				// The first quad uses its own start corners; later quads start from the previous
				// end corners kept in op1 and op2.
				if (index == 0) {
					verts.Add(v11);
					verts.Add(v12);
					verts.Add(v21);
					verts.Add(v22);
				} else {
					verts.Add(op1);
					verts.Add(op2);
					verts.Add(v21);
					verts.Add(v22);
				}
					
				op1 = v22;
				op2 = v21;
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				index += 2;
				
				// U is spread by segment index, not by length: with 5 points and a 0..1 region,
				// segment 2 covers 0.25 to 0.5.
				float x1 = region.xMin + (i-1) * region.width / (points.Length-1);
				float x2 = region.xMin + i * region.width / (points.Length-1);

				// Texture quad
				uvs.Add(new Vector2(x1, region.yMin));
				uvs.Add(new Vector2(x1, region.yMax));
				uvs.Add(new Vector2(x2, region.yMax));
				uvs.Add(new Vector2(x2, region.yMin));
			}
		}
	}

	/// <summary>
	/// Rotates x and y counterclockwise by angle degrees and leaves z unchanged.
	/// </summary>
	public static Vector3 RotateVector(Vector3 v, float angle)
	{
	    Vector3 _v = v;

	    float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
	    float cos = Mathf.Cos(angle * Mathf.Deg2Rad);

		float tx = _v.x;
		float ty = _v.y;
		_v.x = (cos * tx) - (sin * ty);
		_v.y = (cos * ty) + (sin * tx);
		return _v;
	}

	/// <summary>
	/// Both edges are extended by 100 units at each end, so a join just beyond the raw segments is
	/// still found.
	/// </summary>
	private Vector3 GetCrossPoint(Vector3 v1_1, Vector3 v1_2, Vector3 v2_1, Vector3 v2_2)
	{
		Vector3 v1_1_ = v1_1 + (v1_1 - v1_2).normalized * 100f; 
		Vector3 v1_2_ = v1_2 + (v1_2 - v1_1).normalized * 100f;
		Vector3 v2_1_ = v2_1 + (v2_1 - v2_2).normalized * 100f;
		Vector3 v2_2_ = v2_2 + (v2_2 - v2_1).normalized * 100f;
		Vector3 cross = getPointOfIntersection(v1_1_, v1_2_, v2_1_, v2_2_);
		// Edges that do not cross in range, as parallel ones do, keep the segment's own end.
		return cross == v1_2_ ? v1_2 : cross;
	}

	/// <summary>
	/// Intersects two segments with a cross-product solve, where t places the point along p1-p2 and
	/// u along p3-p4. Parallel edges give d of 0, so t is infinite or NaN and fails the range test.
	/// </summary>
	private Vector3 getPointOfIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        float d = (p1.x - p2.x) * (p4.y - p3.y) - (p1.y - p2.y) * (p4.x - p3.x);
        float da = (p1.x - p3.x) * (p4.y - p3.y) - (p1.y - p3.y) * (p4.x - p3.x);
        float ba = (p1.x - p2.x) * (p1.y - p3.y) - (p1.y - p2.y) * (p1.x - p3.x);
        float t = da / d;
        float u = ba / d;
        if (t >= 0 && t <= 1 && u >= 0 && u <= 1)
        {
            float rs_x = p1.x + t * (p2.x - p1.x);
            float rs_y = p1.y + t * (p2.y - p1.y);
            return new Vector3(rs_x, rs_y, this.transform.localPosition.z);

        }
        // If the edges do not cross within range, the end of the first edge is given.
        return p2;
    }

	
	/// <summary>
	/// Whether the line renderer will apply a vertical gradient to the texture.
	/// </summary>

	public bool applyGradient
	{
		get
		{
			return mApplyGradient;
		}
		set
		{
			if (mApplyGradient != value)
			{
				mApplyGradient = value;
				MarkAsChanged();
			}
		}
	}
	
	/// <summary>
	/// Color at the top of the gradient.
	/// </summary>

	public Color gradientTop
	{
		get
		{
			return mGradientTop;
		}
		set
		{
			if (mGradientTop != value)
			{
				mGradientTop = value;
				if (mApplyGradient) MarkAsChanged();
			}
		}
	}
	
	/// <summary>
	/// Color at the bottom of the gradient.
	/// </summary>

	public Color gradientBottom
	{
		get
		{
			return mGradientBottom;
		}
		set
		{
			if (mGradientBottom != value)
			{
				mGradientBottom = value;
				if (mApplyGradient) MarkAsChanged();
			}
		}
	}
}
