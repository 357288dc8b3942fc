/*
 * Declares a three-state lock setting for tree nodes: none, locked or unlocked.
 */
using System.Windows.Forms;
using IWshRuntimeLibrary;                           //参照設定に追加した[Windows Script Host Object Model:Microsoft社]を利用
using System.Threading;
using Real;

namespace RealNoteBook
{
    public enum TreeNodeLock
    {
        None,
        Lock,
        Unlock,
    }

}
