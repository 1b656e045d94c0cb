/*
 * Lets plain-text script resources call C# methods by name. Initialize must run first; it reflects
 * over the game assembly and maps each ScriptFunction attribute name to its method. ExecScript
 * loads a text resource into a shared buffer. Each ProcessScript call then consumes the buffer
 * line by line through ExecCommand until the text runs out or PauseScript is called, and it
 * resumes where it stopped on the next call. ExecCommand parses "Name(arg, arg)" and converts each
 * argument to the parameter's type before invoking the method.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Marks a method as callable from scripts under the given name.
/// </summary>
public class ScriptFunction : System.Attribute
{
	public string mFunctionName;
	
	public ScriptFunction(string script_name) 
	{
		mFunctionName = script_name;
	}
	
	public string Name
	{
		get { return mFunctionName; }
	}
}

public class ScriptInterface
{
	/// <summary>
	/// Script name to method, filled once by Initialize; ExecCommand fails with a null reference if
	/// Initialize has not run.
	/// </summary>
	private static Dictionary<string,MethodInfo> mFunctionList;
	
	public static string mScriptName = "";
	
	private static string mScriptText;
	private static bool mPauseProcessScript;
	
	public static void Initialize()
	{
		mFunctionList = new Dictionary<string, MethodInfo>();
		
		Assembly[] assembly_array = AppDomain.CurrentDomain.GetAssemblies();
		
		foreach (Assembly assembly in assembly_array)
		{
			// Only the assembly built from the game's own scripts is scanned.
			if (assembly.GetName().Name != "Assembly-CSharp")
				continue;
			
			Module[] module_array = assembly.GetModules();
			
			foreach (Module module in module_array)
			{
				Type[] type_array = module.GetTypes();
				
				foreach (Type type in type_array)
				{
					// GetMethods without binding flags returns public methods only, so private
					// marked methods are never registered.
					MethodInfo[] method_array = type.GetMethods();
				
					foreach (MethodInfo method in method_array)
					{
						ScriptFunction attribute = System.Attribute.GetCustomAttribute(method, typeof(ScriptFunction)) as ScriptFunction;
						if (attribute == null)
							continue;
					
						// we found a function we can call
						if (mFunctionList.ContainsKey(attribute.Name))
							continue;
					
						mFunctionList.Add(attribute.Name, method);
					}
				}
			}
		}
		
	}
	
	public static void ExecScript(string script_name)
	{
		TextAsset ta = Resources.Load(script_name) as TextAsset;
		if (ta == null)
		{
			DebugDraw.Assert("Error - ExecScript(): File not found " + script_name);
			return;
		}
		
		mScriptName = script_name;
		// Stores the whole text; the script only runs as ProcessScript consumes it, not here.
		mScriptText = ta.text;
	}
	
	public static void PauseScript()
	{
		mPauseProcessScript = true;
	}
	
	public static void UnpauseScript()
	{
		mPauseProcessScript = false;
	}
	
	public static bool ScriptInProgress()
	{
		return (mScriptText != null && mScriptText != "");
	}
	
	public static bool ProcessScript()
	{
		if (!ScriptInProgress())
			return false;
			
		// Paused with text left: reports the script as still in progress without running anything.
		if (mPauseProcessScript)
			return true;
		
		int line_num = 0;
		
		// A command that calls PauseScript stops this loop right after that line, and the
		// remaining text waits for a later call.
		while (ScriptInProgress() && !mPauseProcessScript)
		{
			++line_num;
			
			string command;
			
			// Lines are split on '\r', '\n' or "\r\n".
			int index = mScriptText.IndexOfAny(new char[] { '\r', '\n' });
			if (index >= 0)
			{
				command = mScriptText.Substring(0, index).Trim();
				// A "\r\n" pair is consumed as one break, e.g. "a\r\nb" splits at index 1 and
				// skips two characters, leaving "b".
				int skip = (mScriptText[index] == '\r' && index + 1 < mScriptText.Length && mScriptText[index + 1] == '\n') ? 2 : 1;
				mScriptText = mScriptText.Substring(index + skip);
			}
			else
			{
				command = mScriptText;
				mScriptText = "";
			}
			
			bool success = ExecCommand(command);
			if (!success)
			{
				DebugDraw.Assert(System.String.Format("Script Error {0} @ {1}: {2}", mScriptName, line_num, command));
			}
		}
		
		bool result = ScriptInProgress();
		if (!result)
			mPauseProcessScript = false;
		
		return result;
	}
	
	public static bool ExecCommand(string command)
	{
		if (command == null)
			return true;	// ignore empty string
		
		command = command.Trim();
		if (command == "")
			return true;	// empty string
		
		// parse comments
		if (command.Length >= 2 && command[0] == '/' && command[1] == '/')
			return true;
		
		int index = command.IndexOf('(');
		// Fails when there is no '(' or it is the first character, since a name is needed before
		// it.
		if (index < 1)
			return false;
		
		string func_name = command.Substring(0, index).Trim();
		if (func_name == "" || !mFunctionList.ContainsKey(func_name))
			return false;
		
		string remain = command.Substring(index);
		// The argument text ends at the first ')', including one inside quotes.
		index = remain.IndexOf(')');
		if (index < 0)
			return false;
		
		bool success = true;

		remain = remain.Substring(1, index - 1).Trim();
		
		List<string> arg_string_list = new List<string>();
		
		while (remain != "")
		{
			// Double quote, single quote or backtick start a quoted argument that may contain
			// commas, e.g. "a,b", 3 yields the arguments a,b and 3.
			if (remain[0] == '"' || remain[0] == '\'' || remain[0] == '`')
			{
				// The closing delimiter is searched for after the opening one, so the returned
				// index is also the length of the text between them.
				int end_index = remain.Substring(1).IndexOf(remain[0]);
				if (end_index < 0)
				{
					success = false;
					break;
				}
				
				string arg = remain.Substring(1, end_index).Trim();
				arg_string_list.Add(arg);
				
				remain = remain.Substring(end_index + 2).Trim();
				
				if (remain.Length > 0 && remain[0] == ',')
				{
					remain = remain.Substring(1).Trim();
				}
				
			}
			else
			{
				index = remain.IndexOf(',');
				if (index >= 0)
				{
					string arg = remain.Substring(0, index).Trim();
					arg_string_list.Add(arg);
				
					remain = remain.Substring(index + 1).Trim();
				}
				else
				{
					if (remain != "")
						arg_string_list.Add(remain);
					
					break;
				}
				
			}
		}
		
		if (!success)
			return false;
		
		MethodInfo method = mFunctionList[func_name];
		int arg_index = 0;

		ParameterInfo[] param_info_list = method.GetParameters();
		
		object[] method_arg_list = new object[param_info_list.Length];
		
		// Arguments are matched to parameters by position; too few fails, and extra arguments are
		// ignored.
		foreach (ParameterInfo param_info in param_info_list)
		{
			if (arg_index >= arg_string_list.Count)
			{
				success = false;
				break;
			}
				
			try
			{
				// Convert.ChangeType turns "5" into an int for an int parameter; text that cannot
				// be converted throws and makes the command fail.
				method_arg_list[arg_index] = System.Convert.ChangeType(arg_string_list[arg_index], param_info.ParameterType);
			}
			catch (System.Exception)
			{
				success = false;
				break;
			}
			
			arg_index++;
		}
		
		if (!success)
			return false;
		
		method.Invoke(method, method_arg_list);
		
		return true;
	}
	
	[ScriptFunction("TestFunction")]
	public static void TestFunction(int value)
	{
		Debug.Log("Print Yay: " + value);
	}
}
