/*
 * Void callback signatures taking one string, int, bool or float value.
 */
namespace GALMEZA.Patterns 
{
	public delegate void StringHandler(string value);
	public delegate void IntHandler(int value);
	public delegate void BoolHandler(bool state);
	public delegate void FloatHandler(float value);
}
