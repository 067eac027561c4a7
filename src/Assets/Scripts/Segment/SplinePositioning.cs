using UnityEngine;

/// <summary>
/// ExecuteInEditMode also runs it in the editor; it holds state only.
/// </summary>
[ExecuteInEditMode]
public class SplinePositioning : MonoBehaviour
{
    //A kezelendő mapnod érték
	public MapNode node;
    
    //A kezelendő görbe érték
	public int currentSpline;

    //A jelenleg kijelölt görbe
	public int selectedGeometry;

    //A jelenlegi pozíció
	public float position;
}
