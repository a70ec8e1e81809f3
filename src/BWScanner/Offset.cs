namespace BWScanner {
	/// <summary>
	/// A byte value at an address of the game's memory.
	/// </summary>
	public class Offset {
		private int _address;
		private int _value;
		public Offset(int address, int value) {
			_address = address;
			_value = value;
		}
		public int Address { get { return _address; } }
		public int Value { get { return _value; } }
	}
}
