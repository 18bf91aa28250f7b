/*
 * Reads and writes a Vector3 as three floats in the order x, y, z, so each read matches a write.
 */
using System.IO;
using UnityEngine;

public static class VectorIO {
	public static Vector3 ReadVector3(BinaryReader _br) {
		return new Vector3(_br.ReadSingle(), _br.ReadSingle(), _br.ReadSingle());
	}

	public static void Write(BinaryWriter _bw, Vector3 _v) {
		_bw.Write(_v.x);
		_bw.Write(_v.y);
		_bw.Write(_v.z);
	}
}
