/*
 * Maps points on a sphere to a cube-sphere grid of six faces, each Size by Size, stored face by
 * face in Cells. GetDirection turns a cell's face and indices into a point at Radius, and GetCell
 * projects a position back onto a face to find its indices. The random pickers sample Cells to
 * find a free spot, and Walkable checks the cell under a position.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class SphereGrid : MonoBehaviour
{
	[NonSerialized]
	Vector3[] axises = new Vector3[]{
		Vector3.right, Vector3.up, Vector3.forward, 
		Vector3.left, Vector3.down, Vector3.back
	};
	public Collider[] Colliders;
	public Cell[] Cells;
	public int Size = 10;
	public float Radius = 30.0f;

	public float WalkableMargin = 0.1f;
	public float HousingAngle = 10f;
	public float SiteAngle = 10f;
	[FormerlySerializedAs("HemisphereAngle")]
	public float MaxWalkingAngle = 70f;

	[Serializable]
	public class Cell
	{
		public int Axis;
		public int I;
		public int J;
		public bool Walkable;
		public TerrainType terrain;
		public float Distance;
		public GameObject Occupant;
	}

	[Flags]
	public enum TerrainType
	{
		Ground = 1 << 0,
		Water = 1 << 1,
		Blocked = 1 << 2,
	}

	[SerializeField] string m_WaterTag = "Water";
	[SerializeField] string m_BlockedGroundTag = "BlockedGround";

	Vector3 GetDirection(int axisi, int i, int j)
	{
		Vector3 axis = axises[axisi];
		// The face's in-plane axes are the axis components cycled; for right (1,0,0), iAxis is
		// (0,1,0) and jAxis is (0,0,1).
		Vector3 iAxis = new Vector3(axis.z, axis.x, axis.y);
		Vector3 jAxis = new Vector3(axis.y, axis.z, axis.x);
		Vector3 position = axis;
		// An index maps to its cell centre in [-1,1]; with Size 10, i=0 gives -0.9 and i=9 gives
		// 0.9.
		position += iAxis * ((i + 0.5f) * 2f / Size - 1f) + jAxis * ((j + 0.5f) * 2f / Size - 1f);
		position = position.normalized * Radius;
		return position;
	}

	public bool Walkable(Vector3 position)
	{
		Cell cell = GetCell(position);
		return cell.Walkable && cell.Occupant == null;
	}

	public Cell GetCell(Vector3 position)
	{
		for(int i = 0; i < axises.Length; i++)
		{
			Vector3 axis = axises[i];
			// The axis of the largest component picks the face; an edge direction takes the first
			// matching axis in array order.
			if(Vector3.Dot(position, axis) >= Mathf.Max(Mathf.Abs(position.x), Mathf.Max(Mathf.Abs(position.y), Mathf.Abs(position.z))))
			{
				// Dividing by the dominant component puts the point on the unit cube face, so the
				// other two coordinates fall within [-1,1].
				position /= Vector3.Dot(position, axis);
				Vector3 iAxis = new Vector3(axis.z, axis.x, axis.y);
				Vector3 jAxis = new Vector3(axis.y, axis.z, axis.x);
				float I = Vector3.Dot(position, iAxis);
				float J = Vector3.Dot(position, jAxis);
				// This reverses the centre mapping and clamps the result; with Size 10, I=-0.9
				// gives round(0.5-0.5)=0.
				int ii = Mathf.Clamp(Mathf.RoundToInt((I + 1f) * Size / 2 - 0.5f), 0, Size - 1);
				int jj = Mathf.Clamp(Mathf.RoundToInt((J + 1f) * Size / 2 - 0.5f), 0, Size - 1);
				return Cells[CellIndex(i, ii, jj)];
			}
		}
		// Reached only if no face matches; the new Cell is not in Cells, and its Walkable defaults
		// to false.
		return new Cell();
	}

	int CellIndex(int axis, int i, int j)
	{
		// Face-major layout: with Size 10, face 1, i 2, j 3 is index 123.
		return axis * Size * Size + i * Size + j;
	}

	public Vector3 ChooseRandomEmptyPosition()
	{
		// After 100 failed random draws this returns Vector3.up, a unit direction that is not
		// scaled by Radius.
		for(int attempt = 0; attempt < 100; attempt++)
		{
			Cell cell = Cells[UnityEngine.Random.Range(0, Cells.Length)];
			if(cell.Walkable && cell.Occupant == null)
			{
				return GetDirection(cell);
			}
		}
		return Vector3.up;
	}

	public Vector3 ChooseRandomEmptyPosition(TerrainType terrainMask)
	{
		for(int attempt = 0; attempt < 100; attempt++)
		{
			Cell cell = Cells[UnityEngine.Random.Range(0, Cells.Length)];
			if(HasTerrain(terrainMask, cell.terrain) && cell.Occupant == null)
			{
				return GetDirection(cell);
			}
		}
		return Vector3.up;
	}

	public Vector3 GetDirection(Cell cell)
	{
		return GetDirection(cell.Axis, cell.I, cell.J);
	}

	/// <summary>
	/// True if the cell's flags share any bit with the mask; a mask of Ground|Water accepts either.
	/// </summary>
	public static bool HasTerrain(TerrainType aTerrainMask, TerrainType aType)
	{
		return (aTerrainMask & aType) != 0;
	}
}
