/*
 * Keeps the LED state to show for each clock phase (running, paused, hit, stopped, idle) as child
 * elements of an XML settings element. Each property reads and writes its element through a
 * private string indexer that hands off to the base class's typed element accessors. A static
 * default document built from newElement sets hit and idle to FastBlink, running to On, and paused
 * and stopped to Off.
 */
using System.Linq;
using System.Xml.Linq;

using Transceiver;
using TriviaEngine.Abstract;

namespace ExtremeTimer.Models
{
	class LEDModel:XmlModel
	{
		#region Non-Public Members

		private static readonly LEDState[] _states;
		private static readonly XDocument _xdDefault;

		#endregion




		#region Constructors

		static LEDModel()
		{
			// States exposes this array, which holds every LEDState value except SlowBlink.
			_states=((LEDState[])typeof(LEDState).GetEnumValues()).Where(LEDS=>LEDS!=LEDState.SlowBlink).ToArray();
			_xdDefault=new XDocument(_XDocumentHeader,
				newElement()
			);
		}
			
		public LEDModel():base(){}
		public LEDModel(XElement source):base(source){}

		#endregion

		#region Abstract/Override Properties

		protected override XDocument Default=>_xdDefault;

		#endregion




		#region Public Methods/Properties

		/// <summary>
		/// The root name comes out as "LEDs", from "LEDModel" with "Model" replaced by "s"; each
		/// child's name must match a property name for the indexer to find it.
		/// </summary>
		public static XElement newElement()=>
			new XElement(nameof(LEDModel).Replace("Model","s"),
				new XElement(nameof(Running),LEDState.On),
				new XElement(nameof(Paused),LEDState.Off),
				new XElement(nameof(Hit),LEDState.FastBlink),
				new XElement(nameof(Stopped),LEDState.Off),
				new XElement(nameof(Idle),LEDState.FastBlink)
			);
		public static LEDModel New()=>new LEDModel();
		public static LEDModel New(XElement source)=>new LEDModel(source);



		public static LEDState[] States=>_states;

		public LEDState Running
		{
			get=>this[nameof(Running)];
			set=>this[nameof(Running)]=value;
		}
		public LEDState Paused
		{
			get=>this[nameof(Paused)];
			set=>this[nameof(Paused)]=value;
		}
		public LEDState Hit
		{
			get=>this[nameof(Hit)];
			set=>this[nameof(Hit)]=value;
		}
		public LEDState Stopped
		{
			get=>this[nameof(Stopped)];
			set=>this[nameof(Stopped)]=value;
		}
		public LEDState Idle
		{
			get=>this[nameof(Idle)];
			set=>this[nameof(Idle)]=value;
		}





		/// <summary>
		/// Each property passes its own name, so renaming a property also renames the XML element
		/// it reads.
		/// </summary>
		private LEDState this[in string index]
		{
			get{return getFromElement<LEDState>(index);}
			set{setToElement(index,value);}
		}

		#endregion
	}
}
