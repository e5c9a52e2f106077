namespace GameData.SaveStruct
{
	/// <summary>
	/// One part of a building grid as matrix.xml stores it: the save slot, the grid, the part's cell
	/// offset from the grid's first part, and the placed object.
	/// </summary>
	public class SerializableMatrix
	{
		public int saveID;
		public int matrixId;
		public float x;
		public float y;
		public SerialObject part;
	}
}
