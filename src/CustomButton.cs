/// <summary>
/// Saved custom button: screen position, part indices, per-part directions and icon index.
/// </summary>
[System.Serializable]
public class CustomButton
{

	public float pos_x;
	public float pos_y;
	public int[] objs_indexies;
	public int[] directs;
	public int ico;
}
