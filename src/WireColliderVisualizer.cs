using UnityEngine;
 
public class WireColliderVisualizer : MonoBehaviour
{
	public  Material mat ;
	PolygonCollider2D[] polys ;


	void Start()
	{
		// Collects the colliders only once, from the object named "Field(Clone)", including
		// inactive children.
		polys = GameObject.Find("Field(Clone)").GetComponentsInChildren<PolygonCollider2D>(true);
	}
 
    void OnPostRender()
    {
		if(!mat )
        {
            Debug.LogError("Please Assign a material on the inspector");
            return;
        }

        if( polys == null ) return ;

		GL.PushMatrix();
		mat.SetPass(0);
		GL.LoadOrtho();
		GL.Begin(GL.LINES);

		GL.Color(Color.red);

		foreach(PolygonCollider2D poly in polys)
		{
			// GL.LINES draws each pair of vertices as one segment, so each edge gives its two ends,
			// the last one back to the first point.
			Vector2[] points = poly.points;
			for(int i = 0; i < points.Length * 2; i++)
			{
				var vec = points[(i + 1) / 2 % points.Length];
				var screenVec = Camera.main.WorldToScreenPoint(poly.transform.position + new Vector3(vec.x, vec.y));
				// GL.LoadOrtho uses 0 to 1 coordinates, so screen pixels are divided by the screen
				// size.
				GL.Vertex(new Vector3(screenVec.x / Screen.width , screenVec.y / Screen.height, 0f));
			}
		}

		GL.End();
		GL.PopMatrix();

    }
}
