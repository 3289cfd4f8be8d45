/// <summary>
/// Generic contract for doubly linked list items, exposing prev and next links of type T.
/// </summary>
public interface IEZLinkedListItem<T>
{
	T prev { get; set; }

	T next { get; set; }
}
