/*
 * Binds NeverendingPoolObject to StrawberryObjects, adding no members of its own.
 */
using DALTETEC.Neverending;
using TorroVex;

public class StrawberryPoolObject : NeverendingPoolObject<StrawberryObjects>
{
}
