/*
 * Declares contracts for ordered collections read by index, each element paired with the value it
 * is compared by.
 */
namespace Base_Lib.Collections {
	public delegate int CompareValues<ComparableValueType>(ComparableValueType value1, ComparableValueType value2);
	public interface IObjectWithId {
		long Id { get; }
	}
	public interface ISortedList <ItemsType, ComparableValueType> {
		ItemsType GetElement(int index, out ComparableValueType itemsComparableValue);
		int NumOfElements { get;}
	}
}
