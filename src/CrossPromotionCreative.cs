/*
 * Holds one promotion creative's image, ID and download link, with a State enum.
 */
using UnityEngine;

public class CrossPromotionCreative {

	public enum State{
		Idle = 0x0,
		Loading,
		Ready,
		Failed,
	}
	
    public Texture2D image;
    public string creativeID = string.Empty;
    public string downloadLink = string.Empty;
}
