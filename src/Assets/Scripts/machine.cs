/*
 * Serializable save layout of a built machine. Parallel arrays indexed by object number hold each
 * part's type, device id, position, Euler rotation and parent index. Custom buttons and motors are
 * stored alongside. machine_binder limits what deserialization can produce.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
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
// A save comes from other players too: it reads back as the machine's own types alone.
class machine_binder : SerializationBinder
{
	static readonly Type[] types = { typeof(machine), typeof(Motor), typeof(MovedKey), typeof(CustomButton), typeof(List<MovedKey>) };
	/// <summary>
	/// Matches on the full type name alone and ignores the assembly name. Any unlisted type throws
	/// and stops the read.
	/// </summary>
	public override Type BindToType(string assembly_name, string type_name)
	{
		foreach (Type t in types)
		{
			if (t.FullName == type_name)
			{
				return t;
			}
		}
		throw new SerializationException("not a part of a machine: " + type_name);
	}
}
