// Replacement of ILRuntime, written for this project: the hot-fix assembly is loaded with
// System.Reflection and its static methods are called directly; on a native runtime delegate and
// adaptor registration have nothing to do.
using System;
using System.IO;
using System.Reflection;
using ILRuntime.Mono.Cecil.Cil;

namespace ILRuntime.Runtime.Enviorment
{
    public class AppDomain
    {
        Assembly assembly;

        public DelegateManager DelegateManager { get; } = new DelegateManager();

        public void LoadAssembly(Stream stream, Stream symbol, ISymbolReaderProvider symbolReader)
        {
            // The assembly is loaded natively with Reflection instead of being interpreted as in
            // ILRuntime, and the symbol reader provider is ignored.
            assembly = Assembly.Load(ReadAll(stream), symbol == null ? null : ReadAll(symbol));
        }

        static byte[] ReadAll(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        public object Invoke(string type, string method, object instance, params object[] p)
        {
            try
            {
                // The method is found by name alone, while ILRuntime's Invoke also matches it by
                // parameter count.
                return assembly.GetType(type, true).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(instance, p);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public void RegisterCrossBindingAdaptor(CrossBindingAdaptor adaptor) { }
    }

    public abstract class CrossBindingAdaptor { }

    public class DelegateManager
    {
        public void RegisterMethodDelegate<T1>() { }
        public void RegisterMethodDelegate<T1, T2>() { }
        public void RegisterFunctionDelegate<TResult>() { }
        public void RegisterFunctionDelegate<T1, TResult>() { }
        public void RegisterFunctionDelegate<T1, T2, TResult>() { }
        public void RegisterDelegateConvertor<T>(Func<Delegate, Delegate> action) { }
    }
}

namespace ILRuntime.Runtime.Intepreter
{
    public class ILTypeInstance { }
}

namespace ILRuntime.Mono.Cecil.Cil
{
    public interface ISymbolReaderProvider { }
}

namespace ILRuntime.Mono.Cecil.Pdb
{
    public class PdbReaderProvider : ILRuntime.Mono.Cecil.Cil.ISymbolReaderProvider { }
}
