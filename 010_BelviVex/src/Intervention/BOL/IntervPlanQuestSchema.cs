/*
 * Holds an editable plan or questionnaire schema: a tree of category schemas under
 * RootCategorySchema, a set of positioned cover-page elements, and helpers that lay out, search,
 * walk and name the categories. Most setters compare the new value with the stored one and raise
 * IsDirty on the owning schema, and the cover-page objects share that one flag with the schema's
 * own attributes. Category walks go through ProcessCategorySchema, a pre-order recursion driven by
 * a callback that can stop it; searching, variable naming, post-load indexing and releasing
 * controls all use it. Cover-page objects exist only after InitializeCoverPageObjects runs, and
 * the layout manager's coordinate properties work only after InitForPrintLayoutCalculations has
 * stored its converters.
 */
using System;
using System.Text;

using System.Xml.Serialization;

using System.Data;

using System.Drawing;
using System.Windows.Forms;

using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Base_Lib;
using Base_Lib.DB;
using Base_Lib.Drawing;
using Base_Lib.ExceptionHandling;
using System.Drawing.Printing;
using SpirolaDataProviderBase.DB;
using Base_Lib.Styles;

namespace BelviVex.Intervention.BOL
{
    /// <summary>
    /// Derived classes must supply IsIntervPlanSchema, and they can override CreateCoverPageObjects
    /// and OnIntervPlanQuestSchemaCreated to change which cover-page elements are built and when.
    /// </summary>
    public abstract class IntervPlanQuestSchema
	{
		#region Global static fields

		// It is not certain that cached objects will be used -> VARIABLE_NAMES_PREFIX has to be set just once for the entire
		// application i.e. here.
		protected static CustomDataTypes _cachedCustomDataTypes = new CustomDataTypes();

		#region VARIABLE_NAMES_PREFIX

		// Important for processing conditions (evaluating when certain categories are shown/hidden - OnRunTime_PopulatingSchemaCategories)

		// The string VARIABLE_NAMES_PREFIX will be removed from the beginning of the variable names
		// and the number part will be sorted whereafter the variable names will be added again.
		protected static string _VARIABLE_NAMES_PREFIX = "V";

		#endregion VARIABLE_NAMES_PREFIX

		#endregion Global static fields

		#region Protected member fields

		// These texts should not be localized - We want this to be compatible with different languages.
		protected string[] _SPECIAL_TEXTS = new string[] { "%%", "||", "##" };

		// Maximum number of levels
		protected int _maxNumOfLevels = 0;

		/// <summary>
		/// Recounted by ProcessIntervPlanQuestSchemaAfterLoaded, which sets it to the number of
		/// categories its walk visits, hidden subcategories included.
		/// </summary>
		protected int _numOfCategories = 0;

		// To avoid allocations in loops - do not use when recursively called - it should be used for a single call
		protected Object[] tempParamsArr = new object[10];

		#endregion Protected member fields

		#region IntervPlanQuestSchema constructor and factory method

		/// <summary>
		/// Passing -1 routes to the branch that gives the schema a freshly generated ID and treats
		/// it as not yet stored.
		/// </summary>
		protected IntervPlanQuestSchema()
			: this(-1)
		{ }

		protected IntervPlanQuestSchema(long schemaID)
		{
			_rootCategorySchema = null;
			// A negative ID means a new schema, so an ID is generated and RecordExistsInDB is
			// false. Any other value is taken as the key of a stored record. Because the field
			// already starts false, the new-schema assignment leaves IsDirty as it was.
			if (schemaID < 0)
			{
				_schemaID = HelperFunctions.GenerateID();
				RecordExistsInDB = false;
			}
			else
			{
				_schemaID = schemaID;
				RecordExistsInDB = true;
			}

			// Only the layout manager is built here. The cover-page collection stays null until
			// OnIntervPlanQuestSchemaCreated or InitializeCoverPageObjects runs.
			_categoriesLayoutManager = new PlanQuestCategoriesLayoutManager(this);
		}

		/// <summary>
		/// Hook for the creator to call once the schema is constructed; by default it builds the
		/// cover-page objects.
		/// </summary>
		protected virtual void OnIntervPlanQuestSchemaCreated()
		{
			InitializeCoverPageObjects();
		}

		#endregion IntervPlanQuestSchema constructor and factory method

		#region CoverPageObjects

		protected PlanQuestCoverPageObjects _coverPageObjects;

		public PlanQuestCoverPageObjects CoverPageObjects
		{
			get { return _coverPageObjects; }
		}

		/// <summary>
		/// Replaces any earlier collection with a new one and fills it. The title element copies
		/// SchemaName as it is at this moment, so the name should be set first. Filling runs the
		/// position setters, which raise IsDirty on the schema.
		/// </summary>
		public virtual void InitializeCoverPageObjects()
		{
			_coverPageObjects = CreateCoverPageObjects();
			_coverPageObjects.InitPlanQuestCoverPageObjects();
		}

		protected virtual PlanQuestCoverPageObjects CreateCoverPageObjects()
		{
			return new PlanQuestCoverPageObjects(this);
		}

		/// <summary>
		/// Owns one object per element printed on the cover page. Each object keeps a
		/// back-reference to this collection and, through it, to the schema whose IsDirty flag its
		/// setters raise.
		/// </summary>
		public class PlanQuestCoverPageObjects
		{
			public enum CoverPageObjectKeys : long
			{
				// Leave gaps for deriving from this class

				Title = 634103049865474916,
				Logo = 634103049865474917,
				IdText = 634103049865474918,
				NameText = 634103049865474919,
				BirthdateText = 634103049865474920,
				DateToBeCompletedText = 634103049865474921,
				DateCompletedText = 634103049865474922,
				DateCreatedText = 634103049865474923,
				CommentsText = 634103049865474924,

				LastRevisedTextOnPageBottom = 634103050201247572,
			}

			// Abstract base class for boundable cover page objects
			public abstract class CoverPageObject
			{
				#region Position and size - min. and max.

				/// <summary>
				/// The limits are virtual so subclasses can widen or narrow them; the logo raises
				/// MAX_X to 1000 and the title raises MIN_WIDTH to 250. The setters below read
				/// these properties, not fixed numbers.
				/// </summary>
				public virtual int MIN_VERT_DIST_BETWEEN_OBJECTS
				{
					get { return 5; }
				}

				public virtual int MAX_VERT_DIST_BETWEEN_OBJECTS
				{
					get { return 100; }
				}

				public virtual int MIN_X
				{
					get { return 5; }
				}
				public virtual int MAX_X
				{
					get { return 400; }
				}

				public virtual int MIN_Y
				{
					get { return 5; }
				}
				public virtual int MAX_Y
				{
					get { return 1000; }
				}

				public virtual int MIN_WIDTH
				{
					get { return 10; }
				}
				public virtual int MAX_WIDTH
				{
					get { return 750; }
				}

				public virtual int MIN_HEIGHT
				{
					get { return 10; }
				}
				public virtual int MAX_HEIGHT
				{
					get { return 900; }
				}

				#endregion Position and size - min. and max.

				#region Member fields and constructor

				protected long _coverPageObjKey;
				protected string _text = String.Empty;
				protected string _description = "Cover page element";

				protected PlanQuestCoverPageObjects _planQuestCoverPageObjects;
				protected IntervPlanQuestSchema _intervPlanQuestSchema;

				// Bounds
				protected int? _x = null; // If null - value is generated by the method that outputs the object (printing or on screen)
				/// <summary>
				/// Null means no fixed position, so the output code places the element.
				/// LogoCoverPageObject refuses to set it back to null once it has a value.
				/// </summary>
				protected int? _coord_Y = null;
				protected int? _width = null;
				protected int? _height = null;

				/// <summary>
				/// Vertical gap to the element above, kept within
				/// MIN_VERT_DIST_BETWEEN_OBJECTS..MAX_VERT_DIST_BETWEEN_OBJECTS (5..100 by default)
				/// by its setter.
				/// </summary>
				protected int _distanceFromObjectAbove;

				protected NorvovikRectangle _boundsCalculatedOnPrinting = new NorvovikRectangle();

				/// <summary>
				/// Backs DistFromObjAboveIsDesignTimeEnabled. TextCoverPageObject sets it from a
				/// constructor argument, and AddObjects passes false for each plain text element.
				/// </summary>
				protected bool _distFromObjAboveIsDesignTimeEnabled = true;

				/// <summary>
				/// The collection argument must already know its schema, because the last line
				/// copies that schema reference for the dirty-flag updates. A null or empty
				/// description keeps the "Cover page element" default.
				/// </summary>
				public CoverPageObject(PlanQuestCoverPageObjects planQuestCoverPageObjects, long coverPageObjKey, string description)
				{
					_distanceFromObjectAbove = MIN_VERT_DIST_BETWEEN_OBJECTS;

					_planQuestCoverPageObjects = planQuestCoverPageObjects;

					_coverPageObjKey = coverPageObjKey;

					if ((description != null) && (description != String.Empty))
					{
						_description = description;
					}

					_intervPlanQuestSchema = _planQuestCoverPageObjects.IntervPlanQuestSchema;
				}

				/// <summary>
				/// Values go through the setters, not the fields, so range checks, clamping, change
				/// tests and IsDirty all apply. A value the target rejects, such as an X beyond its
				/// MAX_X, leaves the target's old value in place.
				/// </summary>
				public virtual void CopyFrom(CoverPageObject copiedCoverPageObject)
				{
					Text = copiedCoverPageObject.Text;

					X = copiedCoverPageObject.X;
					Width = copiedCoverPageObject.Width;
					DistanceFromObjectAbove = copiedCoverPageObject.DistanceFromObjectAbove;
					Coord_Y = copiedCoverPageObject.Coord_Y;
					Height = copiedCoverPageObject.Height;
				}

				#endregion Member fields and constructor

				#region Before saving in / after loading from Db

				/// <summary>
				/// Builds one element per additional property with no enclosing root. For the logo
				/// this gives &lt;ShowLogo&gt;True&lt;/ShowLogo&gt;, since bool.ToString yields
				/// "True" or "False". A null value becomes an empty element. Returns null, not an
				/// empty string, when a type declares no properties.
				/// </summary>
				public string GenerateAdditionalPropertiesOnSave()
				{
					int numOfAdProps = NumOfAdditionalProperties;

					if (numOfAdProps <= 0)
					{
						return null;
					}

					StringBuilder sb = new StringBuilder(2000);

					string adPropName;
					string adPropValue;

					for (int i = 0; i < numOfAdProps; i++)
					{
						GetAdditionalPropertyOnSave(i, out adPropName, out adPropValue);

						if (adPropValue == null)
						{
							adPropValue = String.Empty;
						}

						sb.Append("<");
						sb.Append(adPropName);
						sb.Append(">");

						sb.Append(adPropValue);

						sb.Append("</");
						sb.Append(adPropName);
						sb.Append(">");
					}

					return sb.ToString();
				}

				/// <summary>
				/// Reverses GenerateAdditionalPropertiesOnSave. Null or empty markup leaves the
				/// object untouched. Any exception while parsing or applying is caught and dropped,
				/// so a bad string stops loading partway without reporting an error.
				/// </summary>
				public void OnAdditionalPropertiesLoadedFromDB(string attrubutesXMLMarkup)
				{
					if ((attrubutesXMLMarkup == null) || (attrubutesXMLMarkup == String.Empty))
					{
						return;
					}

					System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
					// With no resolver, the parser does not fetch external entities or DTDs named
					// in the stored markup.
					xmlDoc.XmlResolver = null;

					System.Xml.XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "unicode", null);

					string topNodeName = "Properties";

					// The stored fragment has no single root, so it is wrapped in a Properties
					// element behind an XML declaration. <ShowLogo>True</ShowLogo> becomes
					// <Properties><ShowLogo>True</ShowLogo></Properties> with the declaration in
					// front.
					attrubutesXMLMarkup = String.Format("{0}<{1}>{2}</{1}>", xmlDeclaration.OuterXml, topNodeName, attrubutesXMLMarkup);

					try
					{
						xmlDoc.LoadXml(attrubutesXMLMarkup);
						System.Xml.XmlNodeList topNodes = xmlDoc.GetElementsByTagName(topNodeName);

						if (topNodes.Count == 0)
						{
							return;
						}
						System.Xml.XmlElement topNode = topNodes[0] as System.Xml.XmlElement;

						if (topNode == null)
						{
							return;
						}

						// The Before and After hooks run only when the wrapped markup parsed and
						// the Properties element was found. Between them, each child element is
						// passed by name and inner text to OnAdditionalPropertyLoadedFromDB.
						BeforeAdditionalPropertiesLoadedFromDB();

						foreach (System.Xml.XmlElement propNode in topNode.ChildNodes)
						{
							System.Xml.XmlElement propElem = propNode as System.Xml.XmlElement;

							if (propElem == null)
							{
								continue;
							}

							OnAdditionalPropertyLoadedFromDB(propElem.Name, propElem.InnerText);
						}

						AfterAdditionalPropertiesLoadedFromDB();
					}
					catch (Exception)
					{ }
				}

				// Process nodes before loading content from DB
				protected virtual void BeforeAdditionalPropertiesLoadedFromDB()
				{ }

				// Process nodes after loading content from DB
				protected virtual void AfterAdditionalPropertiesLoadedFromDB()
				{ }

				/// <summary>
				/// Must agree with GetAdditionalPropertyOnSave: saving asks for indexes 0 through
				/// this count minus 1.
				/// </summary>
				protected virtual int NumOfAdditionalProperties
				{
					get { return 0; }
				}
				protected virtual void GetAdditionalPropertyOnSave(int index, out string propertyName, out string propertyValue)
				{
					propertyName = String.Empty;
					propertyValue = String.Empty;
				}

				protected virtual void OnAdditionalPropertyLoadedFromDB(string propertyName, string propertyValue)
				{ }

				#endregion Before saving in / after loading from Db

				#region Member properties

				public PlanQuestCoverPageObjects CoverPageObjects
				{
					get { return _planQuestCoverPageObjects; }
				}

				public long CoverPageObjKey
				{
					get { return _coverPageObjKey; }
				}

				/// <summary>
				/// Ignores null, text that is empty after TrimEnd, and text equal to the current
				/// value under a case-sensitive comparison. The stored text therefore cannot be
				/// cleared to empty through this setter. Trailing spaces are removed; leading ones
				/// stay.
				/// </summary>
				public virtual string Text
				{
					get { return _text; }
					set
					{
						if (value == null) return;

						string valueTrimmed = value.TrimEnd();

						if ((valueTrimmed == string.Empty) || (string.Compare(Text, valueTrimmed, false) == 0))
						{
							return;
						}
						_text = valueTrimmed;

						_intervPlanQuestSchema.IsDirty = true;
					}
				}

				public string Description
				{
					get { return _description; }
				}

				public override string ToString()
				{
					return Description;
				}

				#region Bounds

				/// <summary>
				/// Values outside 5..100, or the current value, are silently ignored; only a real
				/// in-range change marks the schema dirty.
				/// </summary>
				public virtual int DistanceFromObjectAbove
				{
					get { return _distanceFromObjectAbove; }
					set
					{
						if ((value != DistanceFromObjectAbove) && (value >= MIN_VERT_DIST_BETWEEN_OBJECTS) && (value <= MAX_VERT_DIST_BETWEEN_OBJECTS))
						{
							_distanceFromObjectAbove = value;
							_intervPlanQuestSchema.IsDirty = true;
						}
					}
				}

				public virtual bool CenterHorizontally
				{
					get { return false; } // This is overriden for the Title cover print element
				}

				/// <summary>
				/// Null is always accepted and means automatic placement. A non-null value outside
				/// MIN_X..MAX_X is ignored rather than clamped, so setting 450 does nothing on a
				/// base object but is stored on a logo.
				/// </summary>
				public virtual int? X
				{
					get { return _x; }
					set
					{
						if ((value != _x) && ((value == null) || ((value >= MIN_X) && (value <= MAX_X))))
						{
							_x = value;
							_intervPlanQuestSchema.IsDirty = true;
						}
					}
				}

				public virtual int? Coord_Y
				{
					get { return _coord_Y; }
					set
					{
						if ((value != _coord_Y) && ((value == null) || ((value >= MIN_Y) && (value <= MAX_Y))))
						{
							_coord_Y = value;
							_intervPlanQuestSchema.IsDirty = true;
						}
					}
				}

				/// <summary>
				/// Unlike X and Y, out-of-range widths are clamped: 5 becomes MIN_WIDTH (10), 800
				/// becomes MAX_WIDTH (750), and for the title 100 becomes 250. IsDirty is raised
				/// whenever the requested value differs from the stored one, even if clamping
				/// leaves the stored width the same.
				/// </summary>
				public virtual int? Width
				{
					get { return _width; }
					set
					{
						if (value != _width)
						{
							if (value == null)
							{
								_width = null;
							}
							else
							{
								if (value < MIN_WIDTH)
								{
									_width = MIN_WIDTH;
								}
								else
								{
									if (value > MAX_WIDTH)
									{
										_width = MAX_WIDTH;
									}
									else
									{
										_width = value;
									}
								}
							}
							_intervPlanQuestSchema.IsDirty = true;
						}
					}
				}

				public virtual int? Height
				{
					get { return _height; }
					set
					{
						if (value != _height)
						{
							if (value == null)
							{
								_height = null;
							}
							else
							{
								if (value < MIN_HEIGHT)
								{
									_height = MIN_HEIGHT;
								}
								else
								{
									if (value > MAX_HEIGHT)
									{
										_height = MAX_HEIGHT;
									}
									else
									{
										_height = value;
									}
								}
							}

							_intervPlanQuestSchema.IsDirty = true;
						}
					}
				}

				public NorvovikRectangle BoundsCalculatedOnPrinting
				{
					get { return _boundsCalculatedOnPrinting; }
				}

				#endregion Bounds

				#region Editable

				/// <summary>
				/// These flags tell editors which properties a user may change for each element.
				/// The base class allows only the distance from the element above, and only while
				/// its field is true.
				/// </summary>
				public virtual bool TextIsDesignTimeEnabled
				{
					get { return false; }
				}

				public virtual bool DistFromObjAboveIsDesignTimeEnabled
				{
					get { return _distFromObjAboveIsDesignTimeEnabled; }
				}

				public virtual bool Y_CoordIsDesignTimeEnabled
				{
					get { return false; }
				}

				public virtual bool X_CoordIsDesignTimeEnabled
				{
					get { return false; }
				}

				public virtual bool Width_IsDesignTimeEnabled
				{
					get { return false; }
				}

				public virtual bool Height_IsDesignTimeEnabled
				{
					get { return false; }
				}

				public virtual bool CenterHorizontallyIsDesignTimeEnabled
				{
					get { return false; }
				}

				#endregion Editable

				#endregion Member properties
			}

			/// <summary>
			/// The initial text is written straight to the field, so construction does not pass the
			/// setter's checks or mark the schema dirty.
			/// </summary>
			public class TextCoverPageObject : CoverPageObject
			{
				public TextCoverPageObject(PlanQuestCoverPageObjects planQuestCoverPageObjects, long coverPageObjKey, string description,
					string text, bool distFromObjAboveIsDesignTimeEnabled)
					: base(planQuestCoverPageObjects, coverPageObjKey, description)
				{
					_text = text;

					_distFromObjAboveIsDesignTimeEnabled = distFromObjAboveIsDesignTimeEnabled;
				}

				public override bool TextIsDesignTimeEnabled
				{
					get { return true; }
				}

				/// <summary>
				/// Trims and rejects empty text before the base setter, which repeats both checks
				/// and adds the same-value test.
				/// </summary>
				public override string Text
				{
					get { return base.Text; }
					set
					{
						if (value == null) return;

						value = value.TrimEnd();

						if (value == String.Empty) return;

						base.Text = value;
					}
				}
			}

			/// <summary>
			/// Always editable for text, horizontal position, width, spacing and centring, whatever
			/// the constructor argument.
			/// </summary>
			public class TitleCoverPageObject : TextCoverPageObject
			{
				public override int MIN_WIDTH
				{
					get { return 250; } // To assure that title/head cannot be too narrow
				}

				public TitleCoverPageObject(PlanQuestCoverPageObjects planQuestCoverPageObjects)
					: base(planQuestCoverPageObjects, (long)PlanQuestCoverPageObjects.CoverPageObjectKeys.Title, "Plan/Questionnaire Title", String.Empty, true)
				{
					// This must be extended 'true' for this cover page element
					_distFromObjAboveIsDesignTimeEnabled = true;

					// The schema reference was set by the base constructor, so the schema name can
					// be read here. Later renames of the schema do not update this text.
					_text = _intervPlanQuestSchema.SchemaName;
				}

				public override bool TextIsDesignTimeEnabled
				{
					get { return true; }
				}

				/// <summary>
				/// The title is centred only while no explicit X is set; assigning any X turns
				/// centring off.
				/// </summary>
				public override bool CenterHorizontally
				{
					get { return (X == null); }
				}

				public override bool X_CoordIsDesignTimeEnabled
				{
					get { return true; }
				}

				public override bool Width_IsDesignTimeEnabled
				{
					get { return true; }
				}

				public override bool DistFromObjAboveIsDesignTimeEnabled
				{
					get { return true; }
				}

				public override bool CenterHorizontallyIsDesignTimeEnabled
				{
					get { return true; }
				}
			}

			/// <summary>
			/// Positioned by absolute coordinates; AddObjects gives it X, Y, width and height, so
			/// its distance from the element above is not used for placement by this code.
			/// </summary>
			public class LogoCoverPageObject : CoverPageObject
			{
				public override int MAX_X
				{
					get { return 1000; }
				}

				protected string _logoImageFilePath = String.Empty;
				protected Image _logoImage;

				protected bool _useActualLogoImageSize = true;

				protected bool _showLogoOnCoverPage = true;

				public LogoCoverPageObject(PlanQuestCoverPageObjects planQuestCoverPageObjects)
					: base(planQuestCoverPageObjects, (long)PlanQuestCoverPageObjects.CoverPageObjectKeys.Logo, "Logo")
				{ }

				public Image LogoImage
				{
					get { return _logoImage; }
					set
					{
						if (value == _logoImage) return;

						_logoImage = value;
						_intervPlanQuestSchema.IsDirty = true;
					}
				}

				/// <summary>
				/// A null path is stored as empty and other paths are trimmed. Unlike LogoImage,
				/// changing the path or UseActualLogoImageSize does not mark the schema dirty.
				/// </summary>
				public string LogoImageFilePath
				{
					get { return _logoImageFilePath; }
					set
					{
						if (value == null) value = String.Empty;
						else value = value.Trim();

						_logoImageFilePath = value;
					}
				}

				public bool UseActualLogoImageSize
				{
					get { return _useActualLogoImageSize; }
					set
					{
						_useActualLogoImageSize = value;
					}
				}

				protected override int NumOfAdditionalProperties
				{
					get
					{
						return 1;
					}
				}

				/// <summary>
				/// The index is ignored because NumOfAdditionalProperties is 1, so saving asks only
				/// for index 0.
				/// </summary>
				protected override void GetAdditionalPropertyOnSave(int index, out string propertyName, out string propertyValue)
				{
					propertyName = "ShowLogo";
					propertyValue = ShowLogoOnCoverPage.ToString();
				}

				/// <summary>
				/// Unknown property names and values that bool.TryParse rejects leave
				/// ShowLogoOnCoverPage unchanged.
				/// </summary>
				protected override void OnAdditionalPropertyLoadedFromDB(string propertyName, string propertyValue)
				{
					if (propertyName == "ShowLogo")
					{
						bool showLogo;

						if (bool.TryParse(propertyValue, out showLogo))
						{
							ShowLogoOnCoverPage = showLogo;
						}
					}
				}

				public bool ShowLogoOnCoverPage
				{
					get { return _showLogoOnCoverPage; }
					set
					{
						if (value == ShowLogoOnCoverPage) return;

						_showLogoOnCoverPage = value;
						_intervPlanQuestSchema.IsDirty = true;
					}
				}

				/// <summary>
				/// The logo-specific fields are read from the argument cast as LogoCoverPageObject,
				/// so the argument is expected to be a logo object.
				/// </summary>
				public override void CopyFrom(CoverPageObject copiedCoverPageObject)
				{
					base.CopyFrom(copiedCoverPageObject);

					LogoCoverPageObject copiedLogoObj = copiedCoverPageObject as LogoCoverPageObject;

					LogoImageFilePath = copiedLogoObj.LogoImageFilePath;
					LogoImage = copiedLogoObj.LogoImage;
					UseActualLogoImageSize = copiedLogoObj.UseActualLogoImageSize;
					ShowLogoOnCoverPage = copiedLogoObj.ShowLogoOnCoverPage;
				}

				/// <summary>
				/// Null is ignored here and for Y, width and height, so once the logo has
				/// coordinates it cannot return to automatic placement.
				/// </summary>
				public override int? X
				{
					get { return base.X; }
					set
					{
						if (value == null) return;

						base.X = value;
					}
				}

				public override int? Coord_Y
				{
					get { return base.Coord_Y; }
					set
					{
						if (value == null) return;

						base.Coord_Y = value;
					}
				}

				public override int? Width
				{
					get { return base.Width; }
					set
					{
						if (value == null) return;

						base.Width = value;
					}
				}

				public override int? Height
				{
					get { return base.Height; }
					set
					{
						if (value == null) return;

						base.Height = value;
					}
				}

				public override bool Y_CoordIsDesignTimeEnabled
				{
					get { return true; }
				}

				public override bool X_CoordIsDesignTimeEnabled
				{
					get { return true; }
				}

				public override bool Width_IsDesignTimeEnabled
				{
					get { return false; }
				}

				public override bool Height_IsDesignTimeEnabled
				{
					get { return false; }
				}
			}

			#region Member fields and constructor

			protected IntervPlanQuestSchema _intervPlanQuestSchema;

			protected TitleCoverPageObject _titleObject;
			protected LogoCoverPageObject _logoObject;
			protected TextCoverPageObject _idTextObject;
			protected TextCoverPageObject _nameTextObject;
			protected TextCoverPageObject _birthdateTextObject;
			protected TextCoverPageObject _dateToBeCompletedTextObject;
			protected TextCoverPageObject _dateCompletedTextObject;
			protected TextCoverPageObject _dateCreatedTextObject;
			protected TextCoverPageObject _commentsTextObject;
			protected TextCoverPageObject _lastRevisedTextOnPageBottomTextObject;

			/// <summary>
			/// Keyed by CoverPageObjKey, so each key may appear once; AddObjects clears it first,
			/// which lets the collection be refilled.
			/// </summary>
			protected Dictionary<long, CoverPageObject> _coverPageObjects = new Dictionary<long, CoverPageObject>(20);

			public PlanQuestCoverPageObjects(IntervPlanQuestSchema intervPlanQuestSchema)
			{
				_intervPlanQuestSchema = intervPlanQuestSchema;
			}

			public void InitPlanQuestCoverPageObjects()
			{
				AddObjects();
			}

			/// <summary>
			/// Builds one object per CoverPageObjectKeys value and applies its starting position.
			/// Objects with a Y coordinate are placed absolutely; the rest are spaced from the
			/// element above. Because the setters run, refilling marks the schema dirty.
			/// </summary>
			protected virtual void AddObjects()
			{
				_coverPageObjects.Clear();

				CoverPageObject coverPageObj = null;

				// Enum.GetValues returns the values sorted by numeric value. All keys here are
				// positive, so the order is the declared order.
				CoverPageObjectKeys[] coverPageObjKeys = (CoverPageObjectKeys[])Enum.GetValues(typeof(CoverPageObjectKeys));
				for (int i = 0; i < coverPageObjKeys.Length; ++i)
				{
					string initText = null;

					// Defaults for an element without explicit placement: 20 units below the
					// element above and automatic X, Y, width and height. initText stays null in
					// every case below, so each object keeps the text given to its constructor.
					int distFromObjAbove = 20;

					int? xCoord = null;
					int? yCoord = null;

					int? width = null;
					int? height = null;

					CoverPageObjectKeys coverPageObjKey = coverPageObjKeys[i];
					switch (coverPageObjKey)
					{
						case CoverPageObjectKeys.Title:
							_titleObject = new TitleCoverPageObject(this);
							coverPageObj = _titleObject;

							distFromObjAbove = 5;
							break;

						case CoverPageObjectKeys.Logo:
							_logoObject = new LogoCoverPageObject(this);
							coverPageObj = _logoObject;

							_logoObject.ShowLogoOnCoverPage = true;

							xCoord = 60;
							yCoord = 55;
							width = 100;
							height = 30;
							break;

						case CoverPageObjectKeys.IdText:
							_idTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.IdText, "ID", "ID", false);
							coverPageObj = _idTextObject;
							break;

						case CoverPageObjectKeys.NameText:
							_nameTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.NameText, "Name", "Name", false);
							coverPageObj = _nameTextObject;
							break;

						case CoverPageObjectKeys.BirthdateText:
							_birthdateTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.BirthdateText, "Birth date", "Birth date", false);
							coverPageObj = _birthdateTextObject;
							break;

						case CoverPageObjectKeys.DateToBeCompletedText:
							_dateToBeCompletedTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.DateToBeCompletedText, "Date to be completed", "Date to be completed", false);
							coverPageObj = _dateToBeCompletedTextObject;
							break;

						case CoverPageObjectKeys.DateCompletedText:
							_dateCompletedTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.DateCompletedText, "Date completed", "Date completed", false);
							coverPageObj = _dateCompletedTextObject;
							break;

						case CoverPageObjectKeys.DateCreatedText:
							_dateCreatedTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.DateCreatedText, "Date created", "Date created", false);
							coverPageObj = _dateCreatedTextObject;
							break;

						case CoverPageObjectKeys.CommentsText:
							_commentsTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.CommentsText, "Comments", "Comments", false);
							coverPageObj = _commentsTextObject;
							break;

						case CoverPageObjectKeys.LastRevisedTextOnPageBottom:
							_lastRevisedTextOnPageBottomTextObject = new TextCoverPageObject(this,
								(long)PlanQuestCoverPageObjects.CoverPageObjectKeys.LastRevisedTextOnPageBottom, "Last Revised Date", "rev", false);
							coverPageObj = _lastRevisedTextOnPageBottomTextObject;
							break;

						// A value without a case here is skipped and gets no object.
						default:
							continue;
					}

					if (initText != null)
					{
						coverPageObj.Text = initText;
					}

					// An explicit Y takes precedence; the distance is set only when no Y is given.
					// The title asks for 5, which equals the starting minimum, so its setter
					// changes nothing.
					if (yCoord != null)
					{
						coverPageObj.Coord_Y = yCoord;
					}
					else
					{
						coverPageObj.DistanceFromObjectAbove = distFromObjAbove;
					}

					if (xCoord != null)
					{
						coverPageObj.X = xCoord;
					}

					if (width != null)
					{
						coverPageObj.Width = width;
					}

					if (height != null)
					{
						coverPageObj.Height = height;
					}

					// Dictionary.Add throws on a repeated key, which cannot happen after the Clear
					// above as long as each case builds an object with its own key.
					_coverPageObjects.Add(coverPageObj.CoverPageObjKey, coverPageObj);
				}
			}

			protected virtual CoverPageObjectKeys CreateCoverPageObjectKeys()
			{
				return (CoverPageObjectKeys)(0);
			}

			#endregion Member fields and constructor

			#region Member fields getters

			public IntervPlanQuestSchema IntervPlanQuestSchema
			{
				get { return _intervPlanQuestSchema; }
			}

			public TitleCoverPageObject TitleObject
			{
				get { return _titleObject; }
			}

			public LogoCoverPageObject LogoObject
			{
				get { return _logoObject; }
			}

			public TextCoverPageObject IdTextObject
			{
				get { return _idTextObject; }
			}

			public TextCoverPageObject NameTextObject
			{
				get { return _nameTextObject; }
			}

			public TextCoverPageObject BirthdateTextObject
			{
				get { return _birthdateTextObject; }
			}

			public TextCoverPageObject DateToBeCompletedTextObject
			{
				get { return _dateToBeCompletedTextObject; }
			}

			public TextCoverPageObject DateCompletedTextObject
			{
				get { return _dateCompletedTextObject; }
			}

			public TextCoverPageObject DateCreatedTextObject
			{
				get { return _dateCreatedTextObject; }
			}

			public TextCoverPageObject CommentsTextObject
			{
				get { return _commentsTextObject; }
			}

			public TextCoverPageObject LastRevisedTextOnPageBottomTextObject
			{
				get { return _lastRevisedTextOnPageBottomTextObject; }
			}

			public Dictionary<long, CoverPageObject> CoverPageObjects
			{
				get { return _coverPageObjects; }
			}

			#endregion Member fields getters
		}

		#endregion CoverPageObjects

		#region Properties that have to be set when working with saved intervention plan quest schemas

		#region SchemaID - Set immediately after added to DB

		protected long _schemaID;

		/// <summary>
		/// Read-only; fixed by the constructor, either the stored record's ID or a generated one.
		/// </summary>
		public long SchemaID
		{
			get { return _schemaID; }
		}

		#endregion SchemaID - Set immediately after added to DB

		#region String attributes

		protected string _schemaName = String.Empty;
		public string SchemaName
		{
			get { return _schemaName; }
			// Null, blank-after-TrimEnd and case-sensitively equal names are ignored, so the name
			// can never be cleared. Trailing spaces are removed before storing.
			set
			{
				if (value == null) return;

				value = value.TrimEnd();
				if ((value != String.Empty) && (String.Compare(_schemaName, value, false) != 0))
				{
					_schemaName = value;
					IsDirty = true;
				}
			}
		}

		protected string _schemaDescription = "";
		public string SchemaDescription
		{
			get { return _schemaDescription; }
			set
			{
				if (String.Compare(_schemaDescription, value, false) != 0)
				{
					_schemaDescription = value;
					IsDirty = true;
				}
			}
		}

		#endregion String attributes

		#region Date/time attributes

		protected DateTime? _dateCreated = new DateTime(2008, 1, 1);
		public DateTime? DateCreated
		{
			get { return _dateCreated; }
			set
			{
				if ((value != null) && (value != _dateCreated))
				{
					_dateCreated = value;
				}
			}
		}

		protected DateTime? _dateLastModified = null;
		/// <summary>
		/// Falls back to DateCreated until a modification date is set. Both date setters ignore
		/// null, so neither date can be cleared back to null, and neither setter marks the schema
		/// dirty.
		/// </summary>
		public DateTime? DateLastModified
		{
			get
			{
				if (_dateLastModified == null)
				{
					return DateCreated;
				}
				return _dateLastModified;
			}
			set
			{
				if ((value != null) && (value != _dateLastModified))
				{
					_dateLastModified = value;
				}
			}
		}

		#endregion Date/time attributes

		#endregion Properties that have to be set when working with saved intervention plan quest schemas

		#region Statistics

		protected IntervPlanQuestSchemaStatistics _intervPlanQuestSchemaStatistics;

		public IntervPlanQuestSchemaStatistics SchemaStatistics
		{
			get { return _intervPlanQuestSchemaStatistics; }
			set { _intervPlanQuestSchemaStatistics = value; }
		}

		#endregion Statistics

		#region Root category schema member

		protected IntervPlanQuestCategorySchema _rootCategorySchema;
		public IntervPlanQuestCategorySchema RootCategorySchema
		{
			get { return _rootCategorySchema; }
		}

		#endregion Root category schema member

		#region Mapped intervention plan quest

		protected IntervPlanQuest _mappedIntervPlanQuest = null;
		public IntervPlanQuest MappedIntervPlanQuest
		{
			get { return _mappedIntervPlanQuest; }
		}

		#endregion Mapped intervention plan quest

		#region Levels

		public int MaxNumOfLevels
		{
			get { return _maxNumOfLevels; }
		}

		#endregion Levels

		#region The database connection we connect to and load data from

		protected DBConnectionOptions _intervDBConnOptions;

		public DBConnectionOptions IntervDBConnOptions
		{
			get { return _intervDBConnOptions; }
			set { _intervDBConnOptions = value; }
		}

		#endregion The database connection we connect to and load data from

		#region RecordExistsInDB

		protected bool _recordExistsInDB;
		/// <summary>
		/// Only a change to false marks the schema dirty, so a record that is no longer stored is
		/// saved again; a change to true leaves IsDirty alone.
		/// </summary>
		public bool RecordExistsInDB
		{
			get { return _recordExistsInDB; }
			set
			{
				if (_recordExistsInDB != value)
				{
					_recordExistsInDB = value;

					// If not saved in DB before - set changed to be saved
					if (!_recordExistsInDB) IsDirty = true;
				}
			}
		}

		#endregion RecordExistsInDB

		#region CategoriesLayoutManager

		protected PlanQuestCategoriesLayoutManager _categoriesLayoutManager;

		public PlanQuestCategoriesLayoutManager CategoriesLayoutManager
		{
			get { return _categoriesLayoutManager; }
		}

		/// <summary>
		/// Converts layout values in logical units to device pixels for the category area, for
		/// printing or on screen. InitForPrintLayoutCalculations must run first, because the
		/// coordinate properties call the converter delegates it stores.
		/// </summary>
		public class PlanQuestCategoriesLayoutManager
		{
			protected IntervPlanQuestSchema _planQuestSchema;

			public PlanQuestCategoriesLayoutManager(IntervPlanQuestSchema planQuestSchema)
			{
				_planQuestSchema = planQuestSchema;
			}

			protected int _rectWithinWhichToPrint_X;
			protected int _rectWithinWhichToPrint_Right_X;

			protected int _horSpaceForLevel1CategoryNumbers;

			protected ToGraphicsPixelInt_X_Delegate _toGraphicsPixelInt_X;
			protected ToGraphicsPixelInt_Y_Delegate _toGraphicsPixelInt_Y;

			protected int _checkBoxesWidthHeight;

			protected bool _isPrintingMode;

			public delegate int ToGraphicsPixelInt_X_Delegate(float x);
			public delegate int ToGraphicsPixelInt_Y_Delegate(float y);

			/// <summary>
			/// Stores the printable horizontal range and the X/Y converters. The checkbox size is
			/// 20 logical units converted along X and used for both sides. The level-1 number
			/// column width is reset to 0 here.
			/// </summary>
			public void InitForPrintLayoutCalculations(int rectWithinWhichToPrint_X, int rectWithinWhichToPrint_Right_X, NorvovikGraphics graphics, bool isPrintingMode,
				ToGraphicsPixelInt_X_Delegate toGraphicsPixelInt_X, ToGraphicsPixelInt_Y_Delegate toGraphicsPixelInt_Y)
			{
				_rectWithinWhichToPrint_X = rectWithinWhichToPrint_X;
				_rectWithinWhichToPrint_Right_X = rectWithinWhichToPrint_Right_X;

				_toGraphicsPixelInt_X = toGraphicsPixelInt_X;
				_toGraphicsPixelInt_Y = toGraphicsPixelInt_Y;

				_isPrintingMode = isPrintingMode;

				// CALCULATE CHECKBOXES WIDTH/HEIGHT
				_checkBoxesWidthHeight = _toGraphicsPixelInt_X(20f);

				_horSpaceForLevel1CategoryNumbers = 0;
			}

			public int RectWithinWhichToPrint_X
			{
				get { return _rectWithinWhichToPrint_X; }
			}

			public int RectWithinWhichToPrint_Right_X
			{
				get { return _rectWithinWhichToPrint_Right_X; }
			}

			public int HorSpaceForLevel1CategoryNumbers
			{
				get { return _horSpaceForLevel1CategoryNumbers; }
			}

			/// <summary>
			/// Categories are inset 10 logical units from each side of the printable range. With
			/// identity converters and a range of 90..700, the category area is 100..690.
			/// </summary>
			public int CategoriesLeft
			{
				get
				{
					return RectWithinWhichToPrint_X + _toGraphicsPixelInt_X(10);
				}
			}

			public int CategoriesRight
			{
				get
				{
					return RectWithinWhichToPrint_Right_X - _toGraphicsPixelInt_X(10);
				}
			}

			public int SingleLineCategoryValueMaxWidth
			{
				get
				{
					return _toGraphicsPixelInt_X(100f);
				}
			}

			public int CheckBoxesWidthHeight
			{
				get
				{
					return _checkBoxesWidthHeight;
				}
			}

			/// <summary>
			/// Adds the category's TitleOffsetX to the left edge, then caps the result so that at
			/// least SingleLineCategoryValueMaxWidth stays free on the right. With identity
			/// converters, left 100 and right 690, the cap is 590: an offset of 50 gives 150, and
			/// an offset of 600 gives 700, which becomes 590.
			/// </summary>
			public int CalculateCategoryTitle_X(IntervPlanQuestCategorySchema categorySchema)
			{
				int categoryTitle_X = CategoriesLeft + HorSpaceForLevel1CategoryNumbers;

				categoryTitle_X += _toGraphicsPixelInt_X(categorySchema.TitleOffsetX);

				int x = CategoriesRight - SingleLineCategoryValueMaxWidth;

				if (categoryTitle_X > x)
				{
					categoryTitle_X = x;
				}
				return categoryTitle_X;
			}

			/// <summary>
			/// When printing, the title position comes from bounds stored on the title's control
			/// info; on screen it comes from the live title control. The title control, or its
			/// stored bounds, must exist before this is called.
			/// </summary>
			public void CalculateCategoryValueCoordinates(IntervPlanQuestCategorySchema categorySchema,
				out int categoryValue_X, out int categoryValue_Y)
			{
				int titleY;
				int titleHeight;
				if (_isPrintingMode)
				{
					titleY = categorySchema.CategoryControls.TitleCategoryControlInfo.CategoryControlBounds.Y;
					titleHeight = categorySchema.CategoryControls.TitleCategoryControlInfo.CategoryControlBounds.Height;
				}
				else
				{
					titleY = categorySchema.CategoryControls.TitleCategoryControlInfo.CategoryControl.Top;
					titleHeight = categorySchema.CategoryControls.TitleCategoryControlInfo.CategoryControl.Height;
				}

				// A value below the title starts 5 logical units under the title's bottom edge;
				// otherwise it shares the title's top. X is the same in both cases and, unlike the
				// title, is not capped on the right.
				if (categorySchema.IsValueBelowTitle)
				{
					categoryValue_Y = titleY + titleHeight + _toGraphicsPixelInt_Y(5);

					categoryValue_X = CategoriesLeft + HorSpaceForLevel1CategoryNumbers + _toGraphicsPixelInt_X(categorySchema.ValueOffsetX);

				}
				else
				{
					categoryValue_Y = titleY;

					categoryValue_X = CategoriesLeft + HorSpaceForLevel1CategoryNumbers + _toGraphicsPixelInt_X(categorySchema.ValueOffsetX);
				}
			}
		}

		#endregion CategoriesLayoutManager

		#region SpecialStyleProperties

		#region Fonts for category elements

		public enum CategoryElementType
		{
			CategoryTitle = 0,
			CategoryValue = 1,

			AdherenceLevelOrSuccessStatusTitle = 2,
			AdherenceLevelOrSuccessStatusValue = 3,
		}

		/// <summary>
		/// Titles and adherence-level or success-status titles use the category's title font size;
		/// values of both kinds use the value size and style. The status title keeps only italic
		/// from the title style, so Bold|Italic becomes Italic and Bold becomes Regular. Any other
		/// element type returns null. Fonts come from a shared pool.
		/// </summary>
		public static Font GetFontForCategoryElement(IntervPlanQuestCategorySchema categorySchema, CategoryElementType categoryElementType)
		{
			float fontSizeToUse;
			FontStyle styleToUse;

			if (categoryElementType == CategoryElementType.CategoryTitle || categoryElementType == CategoryElementType.AdherenceLevelOrSuccessStatusTitle)
			{
				fontSizeToUse = categorySchema.TitleTextFontSize;
				if (categoryElementType == CategoryElementType.CategoryTitle)
				{
					styleToUse = categorySchema.TitleTextStyle;
				}
				else
				{
					styleToUse = FontStyle.Regular;

					if ((categorySchema.TitleTextStyle & FontStyle.Italic) == FontStyle.Italic)
					{
						styleToUse = styleToUse | FontStyle.Italic;
					}
				}
			}
			else
			{
				if (categoryElementType == CategoryElementType.CategoryValue || categoryElementType == CategoryElementType.AdherenceLevelOrSuccessStatusValue)
				{
					fontSizeToUse = categorySchema.ValuesTextFontSize;
					styleToUse = categorySchema.ValuesTextStyle;
				}
				else return null;
			}
			return ObjectPools.Fonts.GetFont(fontSizeToUse, styleToUse);
		}

		#endregion Fonts for category elements

		#endregion SpecialStyleProperties

		#region Main schema (category) and helper (processing) functions

		/// <summary>
		/// With isLevel1CatSchema true, only the direct children of the root are compared.
		/// Otherwise level-1 categories themselves are skipped and each of their subtrees is
		/// searched, hidden parts included, returning the first match in pre-order.
		/// </summary>
		public IntervPlanQuestCategorySchema FindCategorySchema(long searchedCategorySchemaId, bool isLevel1CatSchema)
		{
			IntervPlanQuestCategorySchema categorySchemaFromRecursiveSearch;
			for (int i = 0; i < RootCategorySchema.NumOfSubcategories; i++)
			{
				IntervPlanQuestCategorySchema category = RootCategorySchema[i];

				if (isLevel1CatSchema)
				{
					if (category.CategorySchemaID == searchedCategorySchemaId) return category;
				}
				else
				{
					for (int j = 0; j < category.NumOfSubcategories; j++)
					{
						IntervPlanQuestCategorySchema subcatSchema = category[j];

						categorySchemaFromRecursiveSearch = FindCategorySchema(searchedCategorySchemaId, subcatSchema);
						if (categorySchemaFromRecursiveSearch != null) return categorySchemaFromRecursiveSearch;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Uses the shared tempParamsArr: slot 0 carries the searched ID in, and the processor
		/// writes the match into slot 1. The result is read straight after the walk, before
		/// anything else can overwrite the array.
		/// </summary>
		protected IntervPlanQuestCategorySchema FindCategorySchema(long searchedCategorySchemaId, IntervPlanQuestCategorySchema categorySchemaToSearchThrough)
		{
			tempParamsArr[0] = searchedCategorySchemaId;
			tempParamsArr[1] = null;

			ProcessCategorySchema(categorySchemaToSearchThrough, CategorySchemaProcessor_SearchCatSchema,
				true, false, tempParamsArr);

			IntervPlanQuestCategorySchema foundSchema = tempParamsArr[1] as IntervPlanQuestCategorySchema;

			return foundSchema;
		}

		/// <summary>
		/// Writes to tempParamsArr rather than to parameters; the two are the same array when
		/// called from FindCategorySchema. Setting stopProcessing makes ProcessCategorySchema
		/// return true at every level, ending the whole walk.
		/// </summary>
		private void CategorySchemaProcessor_SearchCatSchema(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing,
			Object[] parameters)
		{
			if (categorySchema.Level < 1) return;

			long searchedCategorySchemaId = (long)(parameters[0]);

			if (categorySchema.CategorySchemaID == searchedCategorySchemaId)
			{
				tempParamsArr[1] = categorySchema;

				stopProcessing = true;
			}
		}

		public static IntervPlanQuestCategorySchema FindCategorySchemaByTitle(string categorySchemaTitle,
			IList<IntervPlanQuestCategorySchema> categorySchemas, out int foundCategorySchemaIndex)
		{
			return FindCategorySchemaByTitle(categorySchemaTitle, categorySchemas, 0, out foundCategorySchemaIndex);
		}

		/// <summary>
		/// Both titles are trimmed and compared case-insensitively. To find the next category with
		/// the same title, call again with startInd set to the found index plus one. The index is
		/// -1 when nothing matches.
		/// </summary>
		public static IntervPlanQuestCategorySchema FindCategorySchemaByTitle(string categorySchemaTitle,
			IList<IntervPlanQuestCategorySchema> categorySchemas, int startInd, out int foundCategorySchemaIndex)
		{
			foundCategorySchemaIndex = -1;

			categorySchemaTitle = categorySchemaTitle.Trim();
			for (int i = startInd; i < categorySchemas.Count; i++)
			{
				IntervPlanQuestCategorySchema categorySchema = categorySchemas[i];

				if (String.Compare(categorySchemaTitle, categorySchema.Title.Trim(), true) == 0)
				{
					foundCategorySchemaIndex = i;

					return categorySchema;
				}
			}
			return null;
		}

		#region Processing variable names

		public bool VariableNameIsAssignedToDifferentCategorySchema(IntervPlanQuestCategorySchema categorySchema, string variableName)
		{
			return (FindIfVariableNameIsAssignedToDifferentCategorySchema(categorySchema, variableName, null));
		}

		public SortedDictionary<string, IntervPlanQuestCategorySchema> GenerateListOfAllUsedVariableNames(IntervPlanQuestCategorySchema categorySchema)
		{
			SortedDictionary<string, IntervPlanQuestCategorySchema> usedVariableNames =
				new SortedDictionary<string, IntervPlanQuestCategorySchema>(StringComparer.InvariantCultureIgnoreCase);

			FindIfVariableNameIsAssignedToDifferentCategorySchema(categorySchema, null, usedVariableNames);

			return usedVariableNames;
		}

		/// <summary>
		/// Serves two callers: with a variable name it reports whether another category already
		/// uses that name, case-insensitively; with a dictionary it collects every non-empty name
		/// in the tree. It stops early only when no dictionary is being filled.
		/// </summary>
		protected bool FindIfVariableNameIsAssignedToDifferentCategorySchema(IntervPlanQuestCategorySchema categorySchema, string variableName,
			SortedDictionary<string, IntervPlanQuestCategorySchema> usedVariableNames)
		{
			if (variableName != null)
				variableName = variableName.Trim();

			bool varNameIsAssignedToDifferentCategorySchema = false;
			ProcessCategorySchemas_All(
				delegate(IntervPlanQuestCategorySchema processedCategorySchema, ref bool stopProcessing, Object[] parameters)
				{
					string processedCatSchemaVarName = processedCategorySchema.VariableName;

					if (!String.IsNullOrEmpty(processedCatSchemaVarName))
					{
						// A category counts as different when its ID or its level differs, so the
						// category being checked never conflicts with its own name.
						if (processedCategorySchema.CategorySchemaID != categorySchema.CategorySchemaID ||
							processedCategorySchema.Level != categorySchema.Level)
						{
							if (variableName != null)
							{
								if (String.Compare(variableName, processedCatSchemaVarName, true) == 0)
								{
									varNameIsAssignedToDifferentCategorySchema = true;

									// If we don't have to generate a list of all used variable names
									if (usedVariableNames == null)
									{
										stopProcessing = true;
									}
								}
							}
							if (usedVariableNames != null)
							{
								// SortedDictionary.Add throws on a duplicate key. This comparer
								// ignores case, so only the first category using a name in any
								// case is listed.
								if (!usedVariableNames.ContainsKey(processedCatSchemaVarName))
									usedVariableNames.Add(processedCatSchemaVarName, processedCategorySchema);
							}
						}
					}
				}, true, null);

			return varNameIsAssignedToDifferentCategorySchema;
		}

		public void AssignVariableNameToCategory(IntervPlanQuestCategorySchema categorySchema, bool assignEmptyVarNameIfCategoryCannotHaveValues)
		{
			AssignVariableNameToCategories(categorySchema, assignEmptyVarNameIfCategoryCannotHaveValues);
		}

		public void AssignVariableNameToCategories()
		{
			AssignVariableNameToCategories(null, true);
		}

		/// <summary>
		/// If categorySchema is not null - only populate the variable name for this category schema
		/// </summary>
		protected void AssignVariableNameToCategories(IntervPlanQuestCategorySchema categorySchema, bool assignEmptyVarNameIfCategoryCannotHaveValues)
		{
			// 1. Remove prefix from all variables and put the numbers in a sorted list
			Dictionary<string, IntervPlanQuestCategorySchema> allUsedVariableNames = null;
			// Phase 1 walks every category, hidden ones included, and collects the numeric
			// suffixes already in use. In whole-tree mode it also clears the names of categories
			// that cannot have values, when the flag asks for it, and names already seen earlier
			// in the walk, so the first holder keeps a name and later duplicates are renamed in
			// phase 2. The duplicate check is case-sensitive.
			SortedDictionary<int, int> variableNameNumbers = new SortedDictionary<int, int>();

			bool processAllCategories;
			if (categorySchema != null)
			{
				processAllCategories = false;

				// In this case, if the category cannot have values -> assign empty variable name and continue
				if (assignEmptyVarNameIfCategoryCannotHaveValues && (!(categorySchema.CanHaveValues)))
				{
					categorySchema.VariableName = String.Empty;

					// Return since we don't have to generate new variable names
					return;
				}
			}
			else
			{
				processAllCategories = true;
			}

			// Only names made of the prefix and one to four digits take part in numbering; with
			// prefix "V", "V12" and "V0012" both give 12, while "V12a" and "Age" are kept but
			// ignored for numbering.
			StringBuilder sbRegEx = new StringBuilder(100);

			sbRegEx.Append("^");
			sbRegEx.Append(VARIABLE_NAMES_PREFIX);
			sbRegEx.Append("\\d{1,4}$");

			string regExpression = sbRegEx.ToString();

			if (processAllCategories)
			{
				allUsedVariableNames = new Dictionary<string, IntervPlanQuestCategorySchema>(500);
			}

			ProcessCategorySchemas_All(
				delegate(IntervPlanQuestCategorySchema processedCategorySchema, ref bool stopProcessing, Object[] parameters)
				{
					string varName = processedCategorySchema.VariableName;

					if (!String.IsNullOrEmpty(varName))
					{
						// If we process all categories (method was called with categorySchema being null) + assignEmptyVarNameIfCategoryCannotHaveValues
						//=> if the category cannot have values - assign empy variable name
						// Duplicate variable names are also cleared
						if (processAllCategories && ((assignEmptyVarNameIfCategoryCannotHaveValues && (!(processedCategorySchema.CanHaveValues))) ||
							allUsedVariableNames.ContainsKey(varName)))
						{
							processedCategorySchema.VariableName = String.Empty;
						}
						else
						{
							if (Regex.IsMatch(varName, regExpression))
							{
								// At most four digits, so the parse cannot overflow. A number
								// already in the set is not added again.
								int num = Int32.Parse(varName.Substring(VARIABLE_NAMES_PREFIX.Length, varName.Length - VARIABLE_NAMES_PREFIX.Length));

								if (!variableNameNumbers.ContainsKey(num))
								{
									variableNameNumbers.Add(num, num);
								}
							}
							if (processAllCategories)
							{
								allUsedVariableNames.Add(varName, processedCategorySchema);
							}
						}
					}
				}, true, null);

			// 2. CALCULATE NEW VARIABLES
			int usedPostfixNum_1 = 0;
			// Phase 2 fills gaps in the sorted suffixes. With V1, V2 and V5 in use, the enumerator
			// passes 1 and 2 and stops at 5, so nextAvailablePostFix is 3. The next category gets
			// V3, the one after V4; then 4+1 reaches 5, the search resumes past 5, finds no more
			// numbers, and hands out V6, V7 and so on. With no numbers in use, numbering starts at
			// 1.
			int usedPostfixNum_2 = Int32.MaxValue;
			int nextAvailablePostFix = -1;

			SortedDictionary<int, int>.Enumerator variableNameNumbersEnumerator = variableNameNumbers.GetEnumerator();

			ProcessCurrCategorySchema(processAllCategories ? RootCategorySchema : categorySchema,
				delegate(IntervPlanQuestCategorySchema processedCategorySchema, ref bool stopProcessing, Object[] parameters)
				{
					// Returns unless the name is exactly the empty string, and also for categories
					// that cannot have values when the flag asks for it; only these get a new
					// name.
					if (!(processedCategorySchema.VariableName == string.Empty) ||
						(assignEmptyVarNameIfCategoryCannotHaveValues && (!(processedCategorySchema.CanHaveValues))))
					{
						return;
					}

					// In single-category mode the walk ends once that category has been named, so
					// its subcategories are not renamed. In whole-tree mode categorySchema is null
					// and this never matches.
					if (processedCategorySchema == categorySchema)
					{
						stopProcessing = true;
					}

					if ((nextAvailablePostFix == -1) || (nextAvailablePostFix == usedPostfixNum_2))
					{
						// The next number is already used - continue searching after it
						if (nextAvailablePostFix == usedPostfixNum_2)
						{
							usedPostfixNum_1 = usedPostfixNum_2;
						}

						// Find first available 
						while (variableNameNumbersEnumerator.MoveNext())
						{
							usedPostfixNum_2 = variableNameNumbersEnumerator.Current.Key;

							// If usedPostfixNum_2 > usedPostfixNum_1 + 1 - free variable name was found
							if (usedPostfixNum_2 > usedPostfixNum_1 + 1)
							{
								break;
							}
							usedPostfixNum_1 = usedPostfixNum_2;
						}

						// Test - are we at the end of the list of sorted numbers - both are assigned the last number in the list
						if ((usedPostfixNum_1 + 1) == usedPostfixNum_2)
						{
							usedPostfixNum_1 = usedPostfixNum_2;
						}

						nextAvailablePostFix = usedPostfixNum_1 + 1;
					}

					if (String.IsNullOrEmpty(processedCategorySchema.VariableName))
					{
						processedCategorySchema.VariableName = String.Format("{0}{1}", VARIABLE_NAMES_PREFIX, nextAvailablePostFix);
						nextAvailablePostFix++;
					}
				}, processAllCategories, false, null);
		}
		#endregion Processing variable names

		#region Populating drop-down lists - comboBox helper

		/// <summary>
		/// Items are added in this order: the null item when asked for, then the unknown item when
		/// asked for and the data type is neither adherence level nor plan-success status, then the
		/// custom list items in their design-time order. When neither extra item is asked for and
		/// the type has no list items, the null item is added so that index 0 exists. The first
		/// item is selected.
		/// </summary>
		public static void PopulateCombobox(ComboBox comboBox, IntervPlanQuestCategorySchema categorySchema, CustomDataType customDataType,
			bool hasEmptyListItem, bool hasListItemForUnknown)
		{
			int customDataTypeNumOfListItems = customDataType.NumOfListItems;

			comboBox.BeginUpdate();
			comboBox.FormattingEnabled = false;

			if (hasEmptyListItem || hasListItemForUnknown)
			{
				// Add the empty (null-value) item at the top
				if (hasEmptyListItem)
				{
					comboBox.Items.Add(customDataType.NullListItem);
				}

				// Add list item for unknown/not applicable to customDataTypes that can contain NOT APPLICABLE value
				if (hasListItemForUnknown)
				{
					if ((!ReferenceEquals(customDataType, CustomDataTypes.ADHERENCE_LEVEL_DATATYPE)) &&
						(!ReferenceEquals(customDataType, CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE)))
						comboBox.Items.Add(CustomDataTypes.LIST_ITEM_FOR_UNKNOWN);
				}
			}
			else
			{
				// Make sure there is at least one item, so that the first item can be selected
				if (customDataType.NumOfListItems == 0)
				{
					comboBox.Items.Add(customDataType.NullListItem);
				}
			}

			for (int i = 0; i < customDataTypeNumOfListItems; ++i)
			{
				// In list, we always use the specifed list item since we want to preserve the design time order of the items.
				CustomDataType.CustomListItem listItem = customDataType.CustomListItems.GetItemAt(i);

				comboBox.Items.Add(listItem);
			}

			// Select the first item
			comboBox.SelectedIndex = 0;

			comboBox.EndUpdate();
		}

		#endregion Populating drop-down lists - comboBox helper

		#endregion Main schema (category) and helper (processing) functions

		#region Processing categories

		/// <summary>
		/// Callback run on each visited category; setting stopProcessing to true ends the current
		/// walk.
		/// </summary>
		public delegate void CategorySchemaProcessor(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters);

		public void ProcessCategorySchemas_All(CategorySchemaProcessor categorySchemaProcessor,
			bool processAlsoHiddenSubcategories, object[] parameters)
		{
			ProcessCategorySchema(RootCategorySchema, categorySchemaProcessor, processAlsoHiddenSubcategories, false, parameters);
		}

		/// <summary>
		/// Walks each given level-1 category in turn and ends the whole loop as soon as one walk is
		/// stopped by its callback.
		/// </summary>
		public void ProcessCategorySchemas(CategorySchemaProcessor categorySchemaProcessor, IEnumerable<IntervPlanQuestCategorySchema> level1CategorySchemas,
			bool processAlsoHiddenSubcategories, object[] parameters)
		{
			foreach (IntervPlanQuestCategorySchema level1CatSchem in level1CategorySchemas)
			{
				if (ProcessCategorySchema(level1CatSchem, categorySchemaProcessor, processAlsoHiddenSubcategories, false, parameters))
					return;
			}
		}

		public void ProcessLevel1_CategorySchema(int level1CategorySchemaInd, CategorySchemaProcessor categorySchemaProcessor, bool processAlsoHiddenSubcategories,
			object[] parameters)
		{
			ProcessCategorySchema(RootCategorySchema[level1CategorySchemaInd], categorySchemaProcessor, processAlsoHiddenSubcategories, false, parameters);
		}

		public void ProcessCurrCategorySchema(IntervPlanQuestCategorySchema categorySchema, CategorySchemaProcessor categorySchemaProcessor,
			bool processAlsoHiddenSubcategories, bool processAlsoRootCategorySchema, object[] parameters)
		{
			ProcessCategorySchema(categorySchema, categorySchemaProcessor, processAlsoHiddenSubcategories,
				processAlsoRootCategorySchema, parameters);
		}

		/// <summary>
		/// Pre-order, depth first: the category is passed to the callback before its subcategories.
		/// The starting category itself is skipped when its Level is 0 or less, unless
		/// processAlsoRootCategorySchema is true; deeper calls pass false for that flag. Returns
		/// true when the callback stopped the walk, which unwinds every level at once.
		/// </summary>
		protected bool ProcessCategorySchema(IntervPlanQuestCategorySchema categorySchema, CategorySchemaProcessor categorySchemaProcessor,
			bool processAlsoHiddenSubcategories, bool processAlsoRootCategorySchema, object[] parameters)
		{
			bool stopProcessing = false;

			if (categorySchema.Level > 0 || processAlsoRootCategorySchema)
			{
				categorySchemaProcessor(categorySchema, ref stopProcessing, parameters);

				if (stopProcessing)
				{
					return true;
				}
			}

			// Hidden subcategories are skipped unless asked for, but the category that hides them
			// is still passed to the callback.
			if (processAlsoHiddenSubcategories || (!(categorySchema.SubcategoryValuesAreHidden)))
			{
				foreach (IntervPlanQuestCategorySchema subCategory in categorySchema)
				{
					if (ProcessCategorySchema(subCategory, categorySchemaProcessor, processAlsoHiddenSubcategories, false, parameters)) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resets the category controls of every category, hidden ones included.
		/// </summary>
		public void ReleaseCategorySchemaControls()
		{
			ProcessCategorySchemas_All(
				delegate(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, Object[] parameters)
				{
					categorySchema.ResetCategoryControls(true, false);
				}, true, null);
		}

		#endregion Processing categories

		#region Mapping intervention plan quests and OnRunTimePopulationOfSchemaCategories

		/// <summary>
		/// Reads false when no questionnaire is mapped; setting it then does nothing.
		/// </summary>
		public bool IntervPlanQuestIsDirty
		{
			get
			{
				return (_mappedIntervPlanQuest != null) && _mappedIntervPlanQuest.IsDirty;
			}
			set
			{
				if (_mappedIntervPlanQuest != null) _mappedIntervPlanQuest.IsDirty = value;
			}
		}

		/// <summary>
		/// Prepare a questionnaire schema for mapping to a questionnaire by going through all the category schemas and initializing the category values.
		/// </summary>
		/// <param name="mappedIntervPlanQuest">The mapped questionnaire</param>
		/// <param name="deleteExistingCategoryValues">If true - delete preexisting category values (the category values - if existing will not be loaded from the DB by the mapped questionnaire).</param>
		public void MapToIntervPlanQuest(IntervPlanQuest mappedIntervPlanQuest, bool deleteExistingCategoryValues)
		{
			// Stores the questionnaire and then initialises the category value of every category,
			// starting at the root itself and including hidden subcategories; this recursion does
			// not go through ProcessCategorySchema.
			_mappedIntervPlanQuest = mappedIntervPlanQuest;
			MapToIntervPlanQuest(_rootCategorySchema, mappedIntervPlanQuest, deleteExistingCategoryValues);
		}

		public void ReleaseIntervPlanQuest()
		{
			_mappedIntervPlanQuest = null;
			// Clears the reference first, then passes null with deletion on to every category so
			// no value keeps the released questionnaire.
			MapToIntervPlanQuest(_rootCategorySchema, null, true);
		}

		protected void MapToIntervPlanQuest(IntervPlanQuestCategorySchema categorySchema, IntervPlanQuest mappedIntervPlanQuest, bool deleteExistingCategoryValues)
		{
			categorySchema.InitCategoryValue(mappedIntervPlanQuest, deleteExistingCategoryValues);

			foreach (IntervPlanQuestCategorySchema subCategory in categorySchema)
			{
				MapToIntervPlanQuest(subCategory, mappedIntervPlanQuest, deleteExistingCategoryValues);
			}
		}

		/// <summary>
		/// Gives every category a pre-order index counted from 0, hidden ones included, and leaves
		/// the total in NumOfCategories. For level-1 categories it also stores their position among
		/// the parent's children, found by scanning the parent: the third child gets 2.
		/// </summary>
		public virtual void ProcessIntervPlanQuestSchemaAfterLoaded()
		{
			// Count the categories and assign linear indexes
			NumOfCategories = 0;
			ProcessCategorySchemas_All(

				delegate(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, Object[] parameters)
				{
					categorySchema.LinearIndInTree = NumOfCategories;

					if (categorySchema.Level == 1)
					{
						int linearIndInParentSubcategories = 0;

						IntervPlanQuestCategorySchema parentCategorySchema = categorySchema.ParentCategorySchema;

						foreach (IntervPlanQuestCategorySchema catSchema in parentCategorySchema)
						{
							if (catSchema == categorySchema)
							{
								categorySchema.LinearIndInParentSubcategories = linearIndInParentSubcategories;
							}
							linearIndInParentSubcategories++;
						}
					}

					NumOfCategories++;
				},

			true, null);
		}

		public int NumOfCategories
		{
			get { return _numOfCategories; }
			set
			{
				_numOfCategories = value;
			}
		}

		#region VARIABLE_NAMES_PREFIX - Important for processing conditions

		/// <summary>
		/// This header prefix will be removed from the variable names 
		/// </summary>
		public static string VARIABLE_NAMES_PREFIX
		{
			// Static, so the prefix is shared by all schemas in the process. Null or blank values
			// are ignored and others are trimmed, so the prefix is never empty.
			get { return _VARIABLE_NAMES_PREFIX; }
			set
			{
				string val = value == null ? string.Empty : value.Trim();
				if (val != string.Empty)
				{
					_VARIABLE_NAMES_PREFIX = val;
				}
			}
		}
		#endregion VARIABLE_NAMES_PREFIX  - Important for processing conditions

		/// <summary>
		/// The style depends only on the category's level and whether the font is wanted for a
		/// label.
		/// </summary>
		public ControlStyle GetControlStyleForCategorySchema(IntervPlanQuestCategorySchema categorySchema, bool getFontForLabel)
		{
			return Base_Lib.Styles.ControlStyles.GetControlStyleForIntervPlanQuestCategory(categorySchema.Level, getFontForLabel);
		}

		#endregion Mapping intervention plan quests and OnRunTimePopulationOfSchemaCategories

		#region CustomDataTypes

		protected CustomDataTypes _customDataTypes;

		public CustomDataTypes CustomDataTypes
		{
			get { return _customDataTypes; }
			set { _customDataTypes = value; }
		}

		/// <summary>
		/// Created once for the type and shared by all schemas; it is separate from the
		/// per-instance CustomDataTypes, which stays null until assigned.
		/// </summary>
		public static CustomDataTypes CachedCustomDataTypes
		{
			get { return _cachedCustomDataTypes; }
		}

		#endregion CustomDataTypes

		#region Misc

		protected bool _isDirty = false;

		/// <summary>
		/// Set by most setters in this document but cleared only when a caller assigns false.
		/// </summary>
		public bool IsDirty
		{
			get { return _isDirty; }
			set
			{
				_isDirty = value;
			}
		}
		#endregion Misc

		#region IntervPlanQuestSchema abstract functions and properties

		public abstract bool IsIntervPlanSchema { get; }


		#endregion IntervPlanQuestSchema abstract functions and properties

		#region PlanQuestSchemaStatistics

		public class IntervPlanQuestSchemaStatistics
		{
			protected long _intervPlanQuestSchemaID;

			/// <summary>
			/// -1 means the statistics have not been loaded; LoadStatistics keeps it when no
			/// dataset comes back.
			/// </summary>
			protected int _numOfPlansUsingThePlanSchema = -1;

			public IntervPlanQuestSchemaStatistics(long intervPlanQuestSchemaID)
			{
				_intervPlanQuestSchemaID = intervPlanQuestSchemaID;
			}

			public long IntervPlanQuestSchemaID
			{
				get { return _intervPlanQuestSchemaID; }
			}

			public int NumOfPlansUsingThePlanSchema
			{
				get { return _numOfPlansUsingThePlanSchema; }
				set { _numOfPlansUsingThePlanSchema = value; }
			}

			/// <summary>
			/// The query asks for at most one row, so the stored value is 0 when no plan uses the
			/// schema and 1 when at least one does, not a full count.
			/// </summary>
			public static void LoadStatistics(IntervPlanQuestSchemaStatistics intervPlanQuestSchemaStatistics, SpirolaDBConnection norvovikDBConnection)
			{
				DataSet ds = HelperDBFunctions.GetDataset(norvovikDBConnection, CommandType.Text,

				new string[] { String.Format("SELECT TOP 1 * FROM IntervPlan WHERE InterventionPlanSchemaId={0}", intervPlanQuestSchemaStatistics.IntervPlanQuestSchemaID) });

				if (ds != null)
				{
					DataTable dt;

					dt = ds.Tables["Table_0"];

					// Reads the table named "Table_0" from the dataset returned by
					// HelperDBFunctions.GetDataset.
					intervPlanQuestSchemaStatistics.NumOfPlansUsingThePlanSchema = dt.Rows.Count;
				}
			}
		}

		#endregion PlanQuestSchemaStatistics
	}
}
