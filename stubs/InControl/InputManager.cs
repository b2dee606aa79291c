// Stand-in for InControl: builds the devices from the loaded profiles, updates them every frame, tracks the active one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace InControl
{
	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static bool isSetup;

		public static event Action<InputDevice> OnActiveDeviceChanged;

		public static InputDevice ActiveDevice { get; private set; }

		// Once: one device per non-joystick profile found in the loaded assemblies (the game's keyboard-and-mouse profile).
		public static void Setup()
		{
			if (isSetup) return;
			isSetup = true;
			foreach (Type type in ProfileTypes())
			{
				var profile = (UnityInputDeviceProfile)Activator.CreateInstance(type);
				if (!profile.IsJoystick && profile.IsSupportedOnThisPlatform)
					devices.Add(new UnityInputDevice(profile));
			}
			ActiveDevice = devices.FirstOrDefault();
		}

		public static void Update()
		{
			InputDevice used = null;
			foreach (InputDevice device in devices)
				if (device.Update() && used == null) used = device;
			if (used != null && used != ActiveDevice)
			{
				ActiveDevice = used;
				if (OnActiveDeviceChanged != null) OnActiveDeviceChanged(used);
			}
		}

		// A device another backend serves: it becomes the active one only while no device is.
		public static void AttachDevice(InputDevice inputDevice)
		{
			devices.Add(inputDevice);
			if (ActiveDevice == null || ActiveDevice == InputDevice.Null) ActiveDevice = inputDevice;
		}

		public static void DetachDevice(InputDevice inputDevice)
		{
			devices.Remove(inputDevice);
			if (ActiveDevice == inputDevice) ActiveDevice = InputDevice.Null;
		}

		public static void Reset()
		{
			devices.Clear();
			ActiveDevice = null;
			OnActiveDeviceChanged = null;
			isSetup = false;
		}

		// Profiles live in the game's assembly, which this one cannot reference: walk the loaded assemblies and
		// what they reference, and take concrete subclasses of UnityInputDeviceProfile with a parameterless ctor.
		static List<Type> ProfileTypes()
		{
			var types = new List<Type>();
			var seen = new HashSet<string>();
			var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (pending.Count > 0)
			{
				Assembly assembly = pending.Dequeue();
				if (assembly.IsDynamic || !seen.Add(assembly.GetName().Name)) continue;
				if (assembly == typeof(InputManager).Assembly || assembly.GetReferencedAssemblies().Any(r => r.Name == Self))
					types.AddRange(LoadableTypes(assembly).Where(IsProfile));
				foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
				{
					if (seen.Contains(reference.Name) || IsFramework(reference.Name)) continue;
					try { pending.Enqueue(Assembly.Load(reference)); }
					catch (Exception) { seen.Add(reference.Name); }
				}
			}
			return types.OrderBy(t => t.FullName, StringComparer.Ordinal).ToList();
		}

		static bool IsProfile(Type type)
		{
			return type.IsSubclassOf(typeof(UnityInputDeviceProfile)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null;
		}

		static string Self { get { return typeof(InputManager).Assembly.GetName().Name; } }

		static bool IsFramework(string name)
		{
			return name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal)
				|| name == "mscorlib" || name == "netstandard";
		}

		static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}
	}
}
