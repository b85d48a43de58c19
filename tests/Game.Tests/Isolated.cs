using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// Runs a test body in a fresh load context of its own, so the game's and the engine's static
/// state (singletons, loaded masters, the scene) starts new for every test, as in a new process.
/// </summary>
public static class Isolated
{
	private static readonly string[] OWN_ASSEMBLIES = { "Game", "Stubs", "Host", "Game.Tests" };

	private class GameLoadContext : AssemblyLoadContext
	{
		public GameLoadContext() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			if (Array.IndexOf(OWN_ASSEMBLIES, name.Name) < 0) {
				return null;
			}
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}

	public static void Run(Type type, string method_name)
	{
		GameLoadContext context = new GameLoadContext();
		try {
			Assembly tests = context.LoadFromAssemblyName(new AssemblyName("Game.Tests"));
			MethodInfo method = tests.GetType(type.FullName).GetMethod(method_name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			method.Invoke(null, null);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		} finally {
			context.Unload();
		}
	}
}
