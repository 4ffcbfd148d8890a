using System;
using UnityEngine;

[System.Serializable]
class machine
{
	public int obj_count;
	public string[] object_tupe;
	public string[] device_id;
	public float[] obj_pos_x;
	public float[] obj_pos_y;
	public float[] obj_pos_z;
	public float[] obj_rot_x;
	public float[] obj_rot_y;
	public float[] obj_rot_z;
	public int[] chaild_of;
	public int custom_buttons_count;
	public CustomButton[] buttons;
	public Motor[] motor;
}
