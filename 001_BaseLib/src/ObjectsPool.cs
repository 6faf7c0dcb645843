/*
 * Bounded pools that reuse GDI+ drawing objects. A caller takes a PoolObject from GetPoolObject,
 * uses PoolObj, and calls Free to push it back; the next request pops the most recently freed one.
 * A subclass's GeneratePoolObject creates new objects only when none are free, up to the pool's
 * maximum. Every object handed out, new or reused, first goes through PreparePoolObj, where the
 * pen, brush and string-format pools reset attributes to defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Base_Lib.ExceptionHandling;

namespace Base_Lib
{
	public abstract class ObjectsPool<T>
	{
		/// <summary>
		/// Pairs a pooled value with the pool it came from, so Free needs no pool reference from
		/// the caller.
		/// </summary>
		public class PoolObject
		{
			protected T _poolObj;

			//--------------------

			protected ObjectsPool<T> _objectsPool;

			//----------------------------------------------------------------

			public PoolObject(T poolObj, ObjectsPool<T> objectsPool)
			{
				_poolObj = poolObj;
				_objectsPool = objectsPool;
			}
			
			//----------------------------------------------------------------
		
			public T PoolObj
			{
				get
				{
					return _poolObj;
				}
			}

			//----------------------------------------------------------------

			public void Free()
			{
				_objectsPool.ReturnToPool(this);
			}

		} // end of PoolObject

		//------------------------

			
		private int _maxSizeOfPool;
		/// <summary>
		/// Holds only free objects; objects on loan are tracked by count alone.
		/// </summary>
		protected Stack<PoolObject> _poolObjects;

		protected abstract PoolObject GeneratePoolObject();
		/// <summary>
		/// Counts every object ever generated and is never lowered, because freed objects go back
		/// on the stack instead of being destroyed.
		/// </summary>
		int _numOfCreatedObjects = 0;

		//----------------------------------------------------------------

		public ObjectsPool(int maxSizeOfPool)
		{
			_maxSizeOfPool = maxSizeOfPool;
			// Initial stack capacity is at most 10 and grows as needed. A negative maximum makes
			// the Stack constructor throw ArgumentOutOfRangeException.
			_poolObjects = new Stack<PoolObject>(Math.Min(10, _maxSizeOfPool));
		}

		//----------------------------------------------------------------

		public PoolObject GetPoolObject()
		{
			PoolObject poolObj;
			bool isNewlyCreatedPoolObj = false;

			if (_poolObjects.Count == 0)
			{
				// Example with a maximum of 2: after two calls with nothing freed, the counter is
				// 2 and the stack is empty, so a third call throws. A maximum of 0 throws on the
				// first call.
				if (_numOfCreatedObjects == _maxSizeOfPool)
					throw new Exception(string.Format("Pool ObjectsPool<{0}> overflow exception!", typeof(T)));

				poolObj = GeneratePoolObject();
				isNewlyCreatedPoolObj = true;
				_numOfCreatedObjects++;
			}
			else
			{
				poolObj = _poolObjects.Pop();
			}

			// The reset runs for both new and reused objects, so callers get default attributes
			// whatever the previous holder set.
			PreparePoolObj(poolObj, isNewlyCreatedPoolObj);

			return poolObj;
		}

		//----------------------------------------------------------------

		protected void ReturnToPool(PoolObject poolObject)
		{
			// Reachable from outside only through PoolObject.Free.
			_poolObjects.Push(poolObject);
		}

		//----------------------------------------------------------------

		protected virtual void PreparePoolObj(PoolObject poolObject, bool isNewlyCreatedPoolObj)
		{
		}
	} // end of ObjectsPool

	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------

	public class PensPool : ObjectsPool<Pen>
	{
		protected Brush _sampleBrush;

		//----------------------------------------------------------------

		public PensPool(int maxSizeOfPool, Brush sampleBrush) : base (maxSizeOfPool)
		{
			_sampleBrush = sampleBrush;
		}
		
		//----------------------------------------------------------------

		protected override PoolObject GeneratePoolObject()
		{
			// Each pen gets its own clone of the sample brush instead of sharing it.
			return new PoolObject(new Pen((Brush)_sampleBrush.Clone()), this);
		}

		//----------------------------------------------------------------

		protected override void PreparePoolObj(PoolObject poolObject, bool isNewlyCreatedPoolObj)
		{
			// Restores a solid dash style, width 1 and black before each hand-out.
			Pen pen = poolObject.PoolObj;

			// resetting pen attributes
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			pen.Width = 1f;
			pen.Color = Color.Black;
		}

	} // end of class

	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------

	public class SolidBrushesPool : ObjectsPool<SolidBrush>
	{
		public SolidBrushesPool(int maxSizeOfPool) : base (maxSizeOfPool)
		{
		}

		//----------------------------------------------------------------

		protected override PoolObject GeneratePoolObject()
		{
			return new PoolObject(new SolidBrush(Color.Black), this);
		}

		//----------------------------------------------------------------

		protected override void PreparePoolObj(PoolObject poolObject, bool isNewlyCreatedPoolObj)
		{
			// Only the colour is reset, back to the black each brush is created with.
			SolidBrush solidBrush = poolObject.PoolObj;
			
			// resetting solid brush attributes
			solidBrush.Color = Color.Black;
		}
	} // end of class

	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------

	public class StringFormat_Pool : ObjectsPool<StringFormat>
	{
		public StringFormat_Pool(int maxSizeOfPool) : base (maxSizeOfPool)
		{
		}

		//-----------------------------------------------------------------

		protected override PoolObject GeneratePoolObject()
		{
			return new PoolObject(new StringFormat(), this);
		}

		//----------------------------------------------------------------

		private readonly StringFormat _defaultFormat = new StringFormat();

		/// <summary>
		/// Copies five properties from the untouched _defaultFormat, so the defaults are
		/// StringFormat's own. Other settings, such as tab stops, are not reset.
		/// </summary>
		protected override void PreparePoolObj(PoolObject poolObject, bool isNewlyCreatedPoolObj)
		{
			StringFormat stringFormat = poolObject.PoolObj;

			// resetting string format attributes
			stringFormat.Alignment = _defaultFormat.Alignment;
			stringFormat.LineAlignment = _defaultFormat.LineAlignment;
			stringFormat.FormatFlags = _defaultFormat.FormatFlags;
			stringFormat.Trimming = _defaultFormat.Trimming;
			stringFormat.HotkeyPrefix = _defaultFormat.HotkeyPrefix;
		}

	} // end of class

} // end of ObjectsPool
