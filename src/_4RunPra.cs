/*
 * Declares an empty class with a parameterless constructor that does nothing.
 */
using Ufida.T.EAP.UIP.Base;

public class _4RunPra
{
	public _4RunPra()
	{
	}
}
