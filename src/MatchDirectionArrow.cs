/*
 * Draws a scrolling line between two points; Start must run before Show or Hide, since both use
 * the LineRenderer it fetches.
 */
using UnityEngine;

public class MatchDirectionArrow : MonoBehaviour
{
    LineRenderer line;
    Material lineMat;

    Vector2 matOffset = new Vector2(0, 0);
    float speed = 8f;

    bool shown = false;

	// Use this for initialization
	void Start ()
    {
        line = transform.GetComponent<LineRenderer>();
        // Drawing with a copy keeps the offset changes off other renderers that share the original
        // material.
        lineMat = new Material(line.sharedMaterial);
        line.sharedMaterial = lineMat;
        line.enabled = false;
        shown = false;
    }

    // Update is called once per frame
    void Update ()
    {
        if (shown)
        {
            // The offset falls by speed per second, and the check below adds 10 whenever it drops
            // under 10.
            matOffset.x -= Time.deltaTime * speed;

            if (matOffset.x < 10)
            {
                matOffset.x += 10;
            }

            lineMat.SetTextureOffset("_MainTex", matOffset);
        }
    }

    public void Show(Vector3 start, Vector3 end)
    {
        line.positionCount = 3;
        line.SetPosition(0, start);
        line.SetPosition(1, Vector3.Lerp(start, end, 0.5f));
        line.SetPosition(2, end);

        line.enabled = true;
        shown = true;
    }

    public void Hide()
    {
        line.positionCount = 0;
        line.enabled = false;
        shown = false;
    }
}
