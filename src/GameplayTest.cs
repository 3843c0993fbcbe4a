/*
 * An empty CoreBehaviour subclass with no members of its own.
 */
using Cydalor.Core;

public class GameplayTest : CoreBehaviour
{
}
