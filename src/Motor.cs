/*
 * Saved motor, stored as its list of MovedKey entries.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
class Motor
{
	public List<MovedKey> keys;
}
