/// <summary>
/// Masks a saved int so the stored number is not the plain value. The mask swaps bits in pairs
/// chosen by the key, so masking twice gives the value back and 0 stays 0.
/// </summary>
public class Protector
{
	private readonly int _Key;
	private readonly bool _IsEnabled;

	public Protector(int key, bool isEnabled)
	{
		_Key = key;
		_IsEnabled = isEnabled;
	}

	public int Mask(int value)
	{
		if (!_IsEnabled) return value;
		int swap = _Key % 31 + 1;
		uint masked = 0;
		for (int i = 0; i < 32; i++) {
			if (((uint)value >> i & 1) != 0) masked |= 1u << (i ^ swap);
		}
		return (int)masked;
	}
}
