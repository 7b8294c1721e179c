/*
 * A square by file (A = 1) and rank, compared by value. ToString gives the "e4" form.
 */
using System;
using UnityEngine;

namespace GameModel
{
	public enum File
	{
		A = 1, B, C, D, E, F, G, H
	}

	public class Square : IEquatable<Square>
	{
		public readonly File File;
		public readonly int Rank;

		public Square(File file, int rank)
		{
			File = file;
			Rank = rank;
		}

		public Square ShiftBy(Vector2Int vector) { return ShiftBy(vector.x, vector.y); }

		/// <summary>
		/// Values are not checked, so shifting past H gives a File with no name.
		/// </summary>
		public Square ShiftBy(int files, int ranks) { return new Square(File + files, Rank + ranks); }

		public bool Equals(Square other) { return !ReferenceEquals(other, null) && File == other.File && Rank == other.Rank; }

		public override bool Equals(object obj) { return Equals(obj as Square); }

		/// <summary>
		/// File × 100 + rank, so e4 gives 504.
		/// </summary>
		public override int GetHashCode() { return (int)File * 100 + Rank; }

		public static bool operator ==(Square a, Square b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }

		public static bool operator !=(Square a, Square b) { return !(a == b); }

		public override string ToString() { return File.ToString().ToLower() + Rank; }
	}
}
