using Microsoft.Win32;

namespace Real {
	/// <summary>レジストリアクセス区分</summary>
	public enum RegistryIOKind {
		/// <summary>カレントユーザー</summary>
		CurrentUser,

		/// <summary>ローカルマシン</summary>
		LocalMachine,
	}
}
