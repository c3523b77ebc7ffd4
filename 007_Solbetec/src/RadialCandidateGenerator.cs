/*
 * Builds candidate search areas over the tiles of a sounding grid document. SearchAll walks every
 * tile index and passes it to CreateQuadTree, but only when the document is writable. CalcCentre
 * and CalcCorner each take a vertex and a level and read that level's normed tile size from the
 * native grid. They then ask CreateUpper for up to four bounds offset from the vertex: along the
 * axes for CalcCentre and along the diagonals for CalcCorner.
 */
using System;
using System.Collections.Generic;
using Solbetec.Geometry;

/// <summary>
/// RadialCandidateGenerator.
/// </summary>
public unsafe partial class RadialCandidateGenerator : IDisposable
{
	#region Members

	private int									_ToleranceForMinQuadTreeCreation = 10000;
	private SoundingGridDocument				_DataManager;
	private NativeSampler*						_Sampler;
	#endregion

	#region Constructors
	/// <summary>
	/// RadialCandidateGenerator.
	/// </summary>
	/// <param name="dataManager">SoundingGridDocument.</param>
	public RadialCandidateGenerator(SoundingGridDocument dataManager)
	{
		this._DataManager = dataManager;
	}
    #endregion

    public bool SearchAll(Entity entity)
	{
		// A read-only document is left untouched and the call returns false. Otherwise it returns
		// true once every tile has been processed.
		if (this._DataManager.IsReadOnly())
			return false;

		// Gehe alle Tiles durch
		for (int i = 0; i < (int) Module1.GetTileCount(this._DataManager.GridHandle.GetPointer()); i++)
		{
			CreateQuadTree(entity, i);
		}
		return true;
	}
	private List<Bounds> CalcCentre(Vertex tileMember, int level)
	{
		List<Bounds> result = new List<Bounds>();
		// With rel = 5 the offset pairs passed are (0, 5), (5, 0), (0, -5) and (-5, 0). A null
		// from CreateUpper leaves that direction out, so the list holds zero to four entries.
		double rel = Module1.GetNormedTileSize(this._DataManager.GridHandle.GetPointer(), level);

		Bounds newLeftUpper = CreateUpper(0, rel, tileMember, level);
		if (newLeftUpper != null)
			result.Add(newLeftUpper);
		Bounds newRightUpper = CreateUpper(rel, 0, tileMember, level);
		if (newRightUpper != null)
			result.Add(newRightUpper);
		Bounds newRightLower = CreateUpper(0, -rel, tileMember, level);
		if (newRightLower != null)
			result.Add(newRightLower);
		Bounds newLeftLower = CreateUpper(-rel, 0, tileMember, level);
		if (newLeftLower != null)
			result.Add(newLeftLower);

		return result;
	}
	private List<Bounds> CalcCorner(Vertex tileMember, int level)
	{
		List<Bounds> result = new List<Bounds>();
		// With rel = 5 the offset pairs are (5, 5), (5, -5), (-5, -5) and (-5, 5), and nulls are
		// dropped as in CalcCentre.
		double rel = Module1.GetNormedTileSize(this._DataManager.GridHandle.GetPointer(), level);

		Bounds newLeftUpper = CreateUpper(rel, rel, tileMember, level);
		if (newLeftUpper != null)
			result.Add(newLeftUpper);
		Bounds newRightUpper = CreateUpper(rel, -rel, tileMember, level);
		if (newRightUpper != null)
			result.Add(newRightUpper);
		Bounds newRightLower = CreateUpper(-rel, -rel, tileMember, level);
		if (newRightLower != null)
			result.Add(newRightLower);
		Bounds newLeftLower = CreateUpper(-rel, rel, tileMember, level);
		if (newLeftLower != null)
			result.Add(newLeftLower);

		return result;
	}

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources(bool disposing)
	{
	}

	/// <summary>
	/// Freies Speicher.
	/// </summary>
	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
