/*
 * Lets callers show or hide a shadow Renderer and set its scale and its position.
 */
using UnityEngine;

public class PlaneShadow : MonoBehaviour {
	
	public Renderer Shadow;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Display(bool show){
		Shadow.renderer.enabled = show;
	}
	
	public void SetShadowScale(Vector3 localScale){
		Shadow.transform.localScale = localScale; 
	}
	
	public Vector3 GetShadowScale(){
		return Shadow.transform.localScale ;
	}
	
	/// <summary>
	/// Assigns the world-space position of the shadow's transform.
	/// </summary>
	public void SetShadowLocalPosition(Vector3 position){
		Shadow.transform.position = position;
	}
}
