/// <summary>
/// The plain singleton under the name the plan and light managers use; it shares Singleton's
/// instance, so ISingleton&lt;T&gt;.Instance and Singleton&lt;T&gt;.Instance are the same object.
/// </summary>
public class ISingleton<T> : Singleton<T> where T : class, new()
{
}
