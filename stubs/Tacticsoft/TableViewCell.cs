// Stand-in for the Tacticsoft table view plugin: a cell of a table, reused by its identifier.
using UnityEngine;

namespace Tacticsoft
{
    public class TableViewCell : MonoBehaviour
    {
        public virtual string reuseIdentifier { get; set; }
    }
}
