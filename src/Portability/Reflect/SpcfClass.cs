using System.Reflection;

namespace Intuit.Spc.Foundations.Portability.Reflect
{
	/// <summary>
	/// A class and the reflective lookups made on it.
	/// </summary>
	public class SpcfClass
	{
		private readonly System.Type mType;

		private SpcfClass(System.Type type)
		{
			mType = type;
		}
		public static SpcfClass CreateInstance(System.Type type)
		{
			SpcfParamValidator.CheckIsNotNull(type, "type");
			return new SpcfClass(type);
		}
		/// <summary>
		/// The class of the given object; for a Type passed as an object, that is the class of the
		/// Type object itself.
		/// </summary>
		public static SpcfClass CreateInstance(object obj)
		{
			SpcfParamValidator.CheckIsNotNull(obj, "obj");
			return new SpcfClass(obj.GetType());
		}
		public virtual string FullName => mType.FullName;
		public virtual string PackageName => mType.Namespace;
		public virtual string SimpleName => mType.Name;
		public virtual SpcfConstructor GetDeclaredConstructor(System.Type[] parameters)
		{
			ConstructorInfo ctor = mType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, parameters);
			if (ctor == null)
			{
				throw new SpcfApplicationException("no constructor of " + FullName + " takes " + parameters.Length + " parameters");
			}
			return new SpcfConstructor(ctor);
		}
		/// <summary>
		/// Searches the class and its bases. With accessors true, a getX or setX name that no
		/// method has is taken as the accessor of the property X.
		/// </summary>
		public virtual SpcfMethod GetMethodInHierarchy(string name, System.Type[] parameters, bool accessors)
		{
			MethodInfo method = null;
			for (System.Type type = mType; type != null && method == null; type = type.BaseType)
			{
				method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
			}
			if (method == null && accessors && name.Length > 3 && (name.StartsWith("get") || name.StartsWith("set")))
			{
				PropertyInfo property = mType.GetProperty(char.ToUpperInvariant(name[3]) + name.Substring(4));
				method = property == null ? null : name.StartsWith("get") ? property.GetGetMethod() : property.GetSetMethod();
			}
			if (method == null)
			{
				throw new SpcfApplicationException("no method " + name + " in " + FullName);
			}
			return new SpcfMethod(method);
		}
		/// <summary>
		/// The type of that full name in the loaded assemblies; an empty package means the class
		/// name is the full name.
		/// </summary>
		public static System.Type GetType(string packageName, string className, bool throwIfMissing)
		{
			string fullName = string.IsNullOrEmpty(packageName) ? className : packageName + "." + className;
			foreach (Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
			{
				System.Type type = assembly.GetType(fullName);
				if (type != null)
				{
					return type;
				}
			}
			if (throwIfMissing)
			{
				throw new SpcfApplicationException("no class " + fullName);
			}
			return null;
		}
	}
}
