using System;
using UnityEngine;

/// <summary>
/// Position fields of the story script. Each helper reads its fields from _s[_count] on and moves
/// _count past what it used; on a field that is not a number it returns false.
/// </summary>
public partial class StorySceneView
{
	// x y
	private bool ParseXY(string[] _s, ref int _count, out Vector2 _v)
	{
		float x, y;
		if (Single.TryParse(_s[_count], out x) && Single.TryParse(_s[_count + 1], out y))
		{
			_v = new Vector2(x, y);
			_count += 2;
			return true;
		}
		_v = Vector2.zero;
		return false;
	}

	// x y z
	private bool ParseXYZ(string[] _s, ref int _count, out Vector3 _v)
	{
		float x, y, z;
		if (Single.TryParse(_s[_count], out x) && Single.TryParse(_s[_count + 1], out y) && Single.TryParse(_s[_count + 2], out z))
		{
			_v = new Vector3(x, y, z);
			_count += 3;
			return true;
		}
		_v = Vector3.zero;
		return false;
	}

	// x y on the layer's plane
	private bool ParsePos(string[] _s, ref int _count, out Vector3 _pos)
	{
		Vector2 xy;
		bool ret = ParseXY(_s, ref _count, out xy);
		_pos = new Vector3(xy.x, xy.y, 0f);
		return ret;
	}

	/// <summary>
	/// An optional position: nothing is read when the field is not a number.
	/// </summary>
	private bool TryParsePos(string[] _s, ref int _count, out Vector3 _pos)
	{
		return ParsePos(_s, ref _count, out _pos);
	}

	/// <summary>
	/// Background position: C, L or R (as the bg command reads them), or x y.
	/// </summary>
	private bool ParsePosBG(string[] _s, ref int _count, out Vector3 _pos)
	{
		if (string.Compare(_s[_count], "C", true) == 0)
		{
			_pos = new Vector3(0, 0, 0);
			_count += 1;
			return true;
		}
		if (string.Compare(_s[_count], "L", true) == 0)
		{
			_pos = new Vector3(4096, 0, 0);
			_count += 1;
			return true;
		}
		if (string.Compare(_s[_count], "R", true) == 0)
		{
			_pos = new Vector3(-4096, 0, 0);
			_count += 1;
			return true;
		}
		return ParsePos(_s, ref _count, out _pos);
	}
}
