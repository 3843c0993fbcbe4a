/// <summary>
/// String constants naming error codes for singleton re-instantiation, serialization and
/// deserialization failure, and duplicate or absent service registration.
/// </summary>
public struct CoreErrorCode
{
	public const string SingletonAttemptedMultipleInstantiations = "SingletonMonoBehaviour.SingletonAttemptedMultipleInstantiations";
	public const string SerializationError = "SerializationError";
	public const string DeserializationError = "DeserializationError";
	public const string ServiceAlreadyRegistered = "Services.ServiceAlreadyRegistered";
	public const string ServiceNotRegistered = "Services.ServiceNotRegistered";
}
