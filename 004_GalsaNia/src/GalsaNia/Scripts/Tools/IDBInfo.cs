/*
 * Database info: a string identifier and the integer cell coordinates x, y and z.
 */
namespace GalsaNia.Scripts.Tools
{
public interface IDBInfo
{
	string identifier { get; set;	}
	int cell_x { get; set; }
	int cell_y { get; set; }
	int cell_z { get; set; }
}
}
