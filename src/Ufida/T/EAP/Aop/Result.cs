namespace Ufida.T.EAP.Aop
{
    /// <summary>
    /// A value wrapped for the client.
    /// </summary>
    public class Result<T>
    {
        public Result(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
