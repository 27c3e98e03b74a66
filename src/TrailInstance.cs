/*
 * Draws a line from a start point to an end point and fades it out. Calculate starts a coroutine
 * that adds two vertices, one per wait, start first; Update blends the colour toward colorOnEnd
 * and, once alpha rounds to 0, schedules destruction 1.5 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrailInstance : MonoBehaviour {
	
    public LineRenderer lr;
	public AnimationCurve lifeTime;
	public Color currentColor;
	public Color colorOnEnd;
	public int mul = 1;
	
	public void Calculate(float distance,Vector3 startPosition,Vector3 endPosition){
		StartCoroutine(SetSegments(2, startPosition, endPosition));
	}

    void Update() {
        currentColor = Color.Lerp(currentColor, colorOnEnd, Time.deltaTime * 15);
        lr.SetColors(currentColor, currentColor);
        if (Mathf.RoundToInt(currentColor.a) == 0)
            Destroy(this.gameObject, 1.5f);
    }

	IEnumerator SetSegments(int vc,Vector3 sp, Vector3 ep){

		int i = 0;
        while (i < vc) {
            yield return new WaitForSeconds(0.001f);
            lr.SetVertexCount(i+1);

            // With two vertices the ratio is 0 and then 1, so only the end branches set positions.
            float ratio = i / (vc - 1f);

            Vector3 segmentPos = Vector3.Lerp(sp, ep, ratio);

            if (i == vc - 1) {
                lr.SetPosition(i, ep);
            } else if (i == 0) {
                lr.SetPosition(0, sp);
            } else {
                lr.SetPosition(i, segmentPos);
            }
            i++;
        }
	}
}
