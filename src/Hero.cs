/*
 * Serializable data row pairing its own ID with a CharacherID.
 */
using System;

[Serializable]
public class Hero
{
    public int ID;
	public int CharacherID;
}
