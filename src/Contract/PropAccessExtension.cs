/*
 * Stores and reads typed values in an IPropBag, where every property is kept as a string keyed by
 * PropName. Enum setters write the member name with ToString and getters read it back with
 * Enum.Parse, so a stored value must match a member name exactly, and a missing or unknown one
 * throws. Numbers and booleans round-trip through ToString and Parse. Colors are kept as a
 * space-separated list of floats. Strings pass through unchanged.
 */
namespace Founder.Brabetra.Impo.Contract
{
	using System ;
	using System.Text.RegularExpressions ;
	
	public static class PropAccessExtension
	{
 		public static WorkStyle GetWorkStyle(this IPropBag obj, PropName name)
		{
			WorkStyle style = (WorkStyle) Enum.Parse( typeof( WorkStyle ),obj[ name ]);
			return style;
		}
	
 		public static void SetWorkStyle(this IPropBag obj,PropName name,WorkStyle data)
		{
 			obj[name]=data.ToString();
		}

 		public static ShowTextPosition GetShowTextPosition(this IPropBag obj, PropName name)
		{
			ShowTextPosition showtextposition = (ShowTextPosition) Enum.Parse( typeof( ShowTextPosition ), obj[ name ] );
			return showtextposition;
		}

 		public static void SetShowTextPosition(this IPropBag obj,PropName name,ShowTextPosition data)
		{
 			obj[name]=data.ToString();
		}
 		/// <summary>
 		/// Parses the stored member name, then returns that member's underlying integer value
 		/// widened to float, not the Rotation value itself; SetRotation still takes the enum.
 		/// </summary>
 		public static float GetRotation(this IPropBag obj,PropName name)
		{
 			Rotation rotation = (Rotation) System.Enum.Parse(typeof(Rotation), obj[name]);
			return (int) rotation;
		}  
 		public static void SetRotation(this IPropBag obj,PropName name,Rotation data)
		{
 			obj[name]=data.ToString();
		}

		/// <summary>
		/// Like GetRotation, this returns the member's integer value as a float, not the
		/// VisableSide enum.
		/// </summary>
		public static float GetVisableSide(this IPropBag obj, PropName name)
		{
			VisableSide side = (VisableSide) System.Enum.Parse(typeof(VisableSide),obj[name]);
				return  (int) side ;
		}

		public static void SetVisableSide(this IPropBag obj,PropName name,VisableSide data)
		{
 		     obj[name]=data.ToString();
		}
		
		public static ReferencePoint GetAnchorPoint(this IPropBag obj, PropName name)
		{
			ReferencePoint point = (ReferencePoint )  System.Enum.Parse(typeof(ReferencePoint),obj[name]);
			return point ;
		}

		public static void SetAnchorPoint(this IPropBag obj,PropName name,ReferencePoint data)
		{
			 obj[name]=data.ToString();
		}
	
		/// <summary>
		/// Reads a color into the first four slots of colors, which must hold at least four
		/// elements. A run of two or more whitespace characters ending in a space is collapsed to
		/// one space before splitting. Four tokens fill the slots in order and return 1, so "0 0 0
		/// 1" gives [0,0,0,1]. Any other count copies the first token into all four slots and
		/// returns 0, so "0.5" gives four 0.5 values.
		/// </summary>
		public static int GetColor(this IPropBag obj, PropName name, float[] colors)
		{
			string strValue = obj[name];
			strValue = Regex.Replace(strValue,"\\s+ "," ");
			String[] array = Regex.Split(strValue," ");
			if( array.Length==4)
			{
				for(int i=0; i < 4; i++)
				{
					colors[i]=float.Parse(array[i]);
				}
				return 1;
			}
			else
			{
				for(int i=0;i<4;i++)
				{
					colors[i]= float.Parse(array[0]);
				}				
			}
			return 0;
		}

 		/// <summary>
 		/// Joins the values with single spaces and trims the trailing one, so SetColor(0, 0, 0, 1)
 		/// stores "0 0 0 1", which GetColor reads back as four values; calling it with no values
 		/// stores an empty string.
 		/// </summary>
 		public static void SetColor(this IPropBag obj, PropName name , params float[] data)
		{
			string str="";
 		    for (int i=0;i<data.Length;i++)
			{
 		        str+=data[i]+" ";
			}
			str = str.Trim();
			obj[name]= str;
		}

		public static bool GetLockState(this IPropBag obj, PropName name)
		{
			LockState val = (LockState) System.Enum.Parse(typeof(LockState), obj[name]);
			// Any state other than NOT_LOCKED counts as locked.
			if ( val != LockState.NOT_LOCKED)
					return true;
			return false;
		}

		public static GuidePunchSide GetSide(this IPropBag obj,PropName name)
		{
			GuidePunchSide side = (GuidePunchSide ) System.Enum.Parse(typeof(GuidePunchSide), obj[name]);
			return side ;
		}
	    
		public static Shape GetShape(this IPropBag obj,PropName name)
		{
			Shape shape = (Shape ) System.Enum.Parse(typeof(Shape),obj[name]);
			return shape ;
		}

		public static void SetShape(this IPropBag obj,PropName name, Shape shape)
		{
			obj[name]= shape.ToString();
		}
		
		public static Style GetStyle( this IPropBag obj,PropName name)
		{
			Style style = ( Style ) System.Enum.Parse(typeof(Style),obj[name]);
			return  style ;
		}
		
		public static void SetStyle( this IPropBag obj, PropName name , Style style)
		{
			obj[name]= style.ToString();
		}

		public static Direction GetDirection(this IPropBag obj,PropName name)
		{
			Direction direction= ( Direction ) System.Enum.Parse(typeof(Direction),obj[name]);
			return direction ; 
		}

		public static void SetDirection(this IPropBag obj,PropName name,Direction direction)
		{
			obj[name]= direction.ToString();
		}

	   public static bool GetBool(this IPropBag obj,PropName name)
		{
			return bool.Parse(obj[name]);
		}

		public static int GetInt(this IPropBag obj,PropName name)
		{
			return int.Parse(obj[name]);
		}

		public static long GetInt64(this IPropBag obj,PropName name)
		{
			return long.Parse(obj[name]);
		}
		
		/// <summary>
		/// Returns 0 when the bag yields null for the name, whereas the enum, bool, int and long
		/// getters pass the value straight to Parse and throw in that case.
		/// </summary>
		public static float GetFloat(this IPropBag obj,PropName name)
		{
      		if (obj[name] != null) {
       			return float.Parse(obj[name]);
      		}
     		else {
      		    return 0;
      		}
		}

		public static string GetStr(this IPropBag obj,PropName name)
		{
			return obj[name];
		}

		public static void SetBool(this IPropBag obj,PropName name, bool data)
		{
			obj[name] = data.ToString();
		}

		public static void SetInt(this IPropBag obj,PropName name, int data)
		{
			obj[name] = data.ToString();
		}
		
		public static void SetInt64(this IPropBag obj,PropName name, long data)
		{
			obj[name] = data.ToString();
		}
		
		public static void SetFloat(this IPropBag obj,PropName name, float data)
		{
			obj[name] = data.ToString();
		}
		public static void SetStr(this IPropBag obj,PropName name, string data)
		{
			obj[name] = data;
		}
	}
}
