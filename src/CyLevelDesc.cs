/// <summary>
/// Identifies a level by an id and a resource path. Equality and hashing use only the id, so two
/// descs with the same id and different paths compare equal.
/// </summary>
public struct CyLevelDesc
{
	// ======================================================================
	// Fields :
	// ======================================================================
	private readonly string _id;
	private readonly string _path;

	// ======================================================================
	// Constructor :
	// ======================================================================
	public CyLevelDesc(string id, string path)
	{
		_id = id;
		_path = path;
	}

	// ======================================================================
	// Properties :
	// ======================================================================
	public string Id     { get { return _id; } }
	public string Path { get { return _path; } }

	// ======================================================================
	// Override Functions :
	// ======================================================================
	public override bool Equals(object obj)
	{
		// Only a boxed CyLevelDesc can match; null or any other type is unequal.
		if (obj != null && obj.GetType() == typeof(CyLevelDesc))
		{
			CyLevelDesc castObj = (CyLevelDesc)obj;
			return this == castObj;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return _id != null ? _id.GetHashCode() : 0;
	}

	public static bool operator ==(CyLevelDesc lhs, CyLevelDesc rhs)
	{
		// Uses ordinal string equality, so two default descs with null ids are equal.
		return lhs.Id == rhs.Id;
	}

	public static bool operator !=(CyLevelDesc lhs, CyLevelDesc rhs)
	{
		return ! (lhs == rhs);
	}
}
