/*
 * Maps server API actions onto Model subclasses through reflection and sends them through the
 * Backend singleton. Each ModelAction field is given a path of the form
 * "TypeNameWithoutModelSuffix/FieldName" by InitializeStaticActions for static fields, or by the
 * Model constructor for public instance fields, which also bind the owning model. ModelAction.Call
 * turns its arguments into a Hashtable form and hands it to Backend.Action. It then returns a
 * ModelResponse at once. The handlers chained onto that response run later, when Backend passes
 * the finished WWW to RespondTo. A static action called before setup has an empty path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;

public class Model
{
	public int id;

	/// <summary>
	/// Call this to assure all static ModelActions fields were initialized
	/// </summary>
	private static bool initialized = false;
	public static void InitializeStaticActions()
	{
		// The flag is set before the scan, so any later call, for example from another Backend's
		// Awake, returns without scanning again.
		if (initialized)
			return;
		initialized = true;

		// Only the executing assembly is scanned. IsSubclassOf matches indirect subclasses but not
		// Model itself, and a null model makes GetModelFields return static fields.
		foreach (Type _type in Assembly.GetExecutingAssembly().GetTypes().Where(type => type.IsSubclassOf(typeof(Model))))
		{
			InitializeActionFields( null, _type );
		}
	}

	public static void Action( string action, Hashtable form, ModelResponse response )
	{
		Singleton<Backend>.instance.Action( action, form, response.RespondTo );
	}

	public Model ()
	{
		// In C#, a derived class's field initializers run before this base constructor. Instance
		// ModelAction fields initialized inline are therefore already set here, but ones assigned
		// in a subclass constructor body are still null.
		InitializeActionFields(this, GetType() );
	}

	public override bool Equals (object obj)
	{
		// Equality needs the exact same runtime type, so two different subclasses with the same id
		// are unequal. GetHashCode uses only id, which is consistent with this.
		if (obj == null || GetType() != obj.GetType())
			return false;

		Model objM = obj as Model;
		return id == objM.id;
	}

	public override int GetHashCode ()
	{
		return id;
	}

	private static string FormatActionPath(Type type, FieldInfo field)
	{
		var typeName = type.Name;
		// For example, CoinPackModel with field All gives "CoinPack/All", and TestModel with
		// TestAction gives "Test/TestAction". Only the last "Model" is cut, so a type named just
		// Model yields an empty prefix.
		if (typeName.EndsWith( typeof(Model).Name ))
		{
			typeName = typeName.Substring( 0, typeName.LastIndexOf(typeof(Model).Name) );
		}

		return string.Format( "{0}/{1}" , typeName, field.Name );
	}

	private static IEnumerable<FieldInfo> GetModelFields( Model model, Type type )
	{
		if (model == null)
		{
			// Only public fields are returned, so private or protected ModelAction fields are
			// never set up.
			return type.GetFields( BindingFlags.Static | BindingFlags.Public);
		}
		
		return type.GetFields( BindingFlags.Instance | BindingFlags.Public );
	}

	private static void InitializeActionFields(Model model, Type type)
	{
		foreach (FieldInfo field in GetModelFields( model, type ))
		{
			// The type must match exactly, so subclasses of ModelAction are skipped. A matching
			// field must hold a non-null value, because Setup is called on it directly.
			if (field.FieldType != typeof(ModelAction))
				continue;

			string formatedActionPath = FormatActionPath( type, field );
			ModelAction action = field.GetValue( model ) as ModelAction;
			action.Setup( model, formatedActionPath );
		}
	}
}

public class ModelAction
{
	private Model model;
	private string actionPath;
	private string[] paramNames;

	/// <summary>
	/// The order of paramNames gives the form key for each positional argument of Call. An empty
	/// list means the action sends no parameters.
	/// </summary>
	public ModelAction ( params string[] paramNames )
	{
		this.paramNames = paramNames;
		Setup(null, string.Empty);
	}

	public void Setup( Model model, string actionPath )
	{
		this.model = model;
		this.actionPath = actionPath;
	}

	public ModelResponse Call (params object[] data)
	{
		// The response is created before sending so that callers can chain handlers onto it right
		// after Call returns.
		ModelResponse response = new ModelResponse( actionPath );

		Hashtable form;
		// When the counts don't match, nothing is sent, and the returned response never fires.
		if (FillForm( data, out form ))
		{
			Model.Action( actionPath, form, response );
		}

		return response;
	}

	bool IsArrayNullOrEmpty<T>(T[] array)
	{
		return array == null || array.Length == 0;
	}

	private bool FillForm (object[] data, out Hashtable form)
	{
		form = null;
		// If either paramNames or data is empty, no parameters are added and no error is raised,
		// even when the other one is not empty.
		if (!IsArrayNullOrEmpty( paramNames ) && !IsArrayNullOrEmpty( data ))
		{
			if (paramNames.Length != data.Length)
			{
				ShowFillFormError();
				return false;
			}

			form = new Hashtable();
			for (int i = 0; i < paramNames.Length && i < data.Length; i++)
			{
				object obj = data[i];
				// Each argument must be non-null, because GetType is called on it. Model
				// subclasses are sent as a JSON string, and other values are added as they are.
				// For example, TestAction.Call("Tester") gives {data: "Tester"}.
				if (obj.GetType().IsSubclassOf( typeof(Model) ))
				{
					obj = JsonWriter.Serialize( obj );
				}

				form.Add( paramNames[i], obj );
			}
		}

		if (model != null)
		{
			if (form == null)
			{
				form = new Hashtable();
			}
			// For instance-bound actions the model's id is added. Hashtable.Add throws if "id" is
			// also one of the parameter names. If there are no parameters and no model, form stays
			// null, and Backend then uses its form-less request.
			form.Add( "id", model.id );
		}

		return true;
	}

	private void ShowFillFormError ()
	{
		string modelName = typeof(Model).Name;
		if (model != null)
		{
			modelName = model.GetType().Name;
		}

		var message = "Trying to call {0} \"{1}\" from \"{2}\" with wrong number of params.";
		var formattedMessage = string.Format( message, GetType().Name, actionPath, modelName );
		Debug.LogError( formattedMessage );
	}
}

public class ModelResponse
{
	/// <summary>
	/// Handlers are multicast delegates, so every handler registered through any On* method runs,
	/// in the order it was added.
	/// </summary>
	private Action<WWW> response;
	private Action<WWW> errorResponse;
	private string action = string.Empty;

	public ModelResponse (string action)
	{
		this.action = action;
	}

	public ModelResponse OnWWWResponse( Action<WWW> response )
	{
		this.response += response;
		return this;
	}

	public ModelResponse OnResponse( Action response )
	{
		this.response += (www) => response();
		return this;
	}

	public ModelResponse OnTextResponse( Action<string> response )
	{
		this.response += (www) => response( www.text );
		return this;
	}

	public ModelResponse OnBoolResponse( Action<bool> response )
	{
		OnJsonResponse( response );
		return this;
	}

	public ModelResponse OnJsonResponse<T>( Action<T> response )
	{
		this.response += (www) => 
		{
			var json = www.text;

			// Text that doesn't start with a quote is wrapped, so a raw body such as ok is parsed
			// as the JSON string "ok".
			if ( typeof(T) == typeof(string) && !json.StartsWith("\"") )
			{
				json = string.Format( "\"{0}\"", json );
			}

			// A body of exactly "null" gives default(T). A parse failure is logged, and the
			// handler is still called with default(T).
			T obj = default(T);
			try
			{
				if ( json != "null" )
				{
					obj = JsonReader.Deserialize<T>( json );
				}
			}
			catch (Exception e)
			{
				ResponseError( e.Message );
			}

			response( obj );
		};
		return this;
	}

	public ModelResponse OnWWWError( Action<WWW> errorResponse )
	{
		this.errorResponse += errorResponse;
		return this;
	}

	public ModelResponse OnError( Action errorResponse )
	{
		this.errorResponse += (www) => errorResponse();
		return this;
	}

	public ModelResponse OnTextError( Action<string> errorResponse )
	{
		this.errorResponse += (www) => errorResponse( www.text );
		return this;
	}

	public void RespondTo (WWW www)
	{
		if ( !string.IsNullOrEmpty( www.error ) )
		{
			OnErrorResponse(www);
		}
		else if (response != null)
		{
			response( www );
		}
	}

	public void OnErrorResponse( WWW www )
	{
		// With no error handler registered, the error is logged instead.
		if (errorResponse == null )
		{
			ResponseError( www.error );
		}
		else
		{
			errorResponse( www );	
		}
	}

	private void ResponseError (string errorMessage)
	{
		Debug.LogError(string.Format("\"{0}\" response error: \"{1}\"", action, errorMessage));
	}
}
