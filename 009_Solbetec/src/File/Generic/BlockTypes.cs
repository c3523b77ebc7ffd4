using System;

namespace Solbetec.File.Generic
{
	/// <summary>
	/// Summary description for BlockTypes.
	/// </summary>
	public enum BlockTypes
	{
		/// <summary>
		/// Unknown is -1, so a default value of 0 means Version, not Unknown.
		/// </summary>
		Unknown = -1,
		Version = 0,
		Table = 1,
		Vertex = 2,
		Vertex3D = 3,
		Entity = 4,
		EntityLayer = 5
	}
}
