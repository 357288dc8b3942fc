/*
 * Reads, writes and deletes registry entries under the current-user or local-machine hive chosen
 * through GetKind, disposing each key it opens. Reads fall back to the caller's default on any
 * failure, writes report the exception through pEx, and deletes return false on any failure.
 */
using System;
using Microsoft.Win32;

namespace Real{
	/// <summary>
	/// レジストリ入出力クラス
	/// </summary>
	public class RegistryIO{

		/// <summary>
		/// レジストリ値取得処理
		/// </summary>
		/// <typeparam name="T">キーの型</typeparam>
		/// <param name="pKeyName">取得するキーのパス</param>
		/// <param name="pValueName">取得したいキーの名称</param>
		/// <param name="pDefault">取得できない場合の初期値</param>
		/// <param name="pRegistryIOKind">使用するレジストリの種類</param>
		/// <returns>取得した値。キーが無い場合は初期値。</returns>
		public static T ReadValue<T>(string pKeyName, string pValueName, T pDefault, RegistryIOKind pRegistryIOKind = RegistryIOKind.CurrentUser) {
			var rtn = pDefault;
			try {
				using (var khc = GetKind(pRegistryIOKind)) {
					using (var subKey = khc.OpenSubKey(pKeyName)) {
						if (subKey != null) {
							// The stored object is cast straight to T, so its registry type must
							// match: a DWORD comes back as int. A mismatch throws, and the empty
							// catch keeps pDefault.
							rtn = (T)subKey.GetValue(pValueName);
						}
					}
				}
			} catch { }
			// GetValue returns null for a missing value; for reference types that null reaches
			// here and is replaced with pDefault.
			if (rtn == null) {
				rtn = pDefault;
			}

			return rtn;
		}

		/// <summary>
		/// レジストリ値設定処理
		/// </summary>
		/// <typeparam name="T">キーの型</typeparam>
		/// <param name="pKeyName">対象キーのパス</param>
		/// <param name="pValueName">対象キーの名称</param>
		/// <param name="pValue">設定値</param>
		/// <param name="pEx">失敗時の例外</param>
		/// <param name="pRegistryIOKind">使用するレジストリの種類</param>
		/// <returns>true成功</returns>
		public static bool WriteValue<T>(string pKeyName, string pValueName, T pValue, out Exception pEx, RegistryIOKind pRegistryIOKind = RegistryIOKind.CurrentUser) {
			pEx = null;
			try {
				using (var khc = GetKind(pRegistryIOKind)) {
					// Creates any missing keys along the path; SetValue chooses the registry type
					// from pValue's runtime type.
					using (var subKey = khc.CreateSubKey(pKeyName)) {
						subKey.SetValue(pValueName, pValue);
					}
				}
			} catch(Exception ex) {
				pEx = ex;
				return false;
			}

			return true;
		}

		/// <summary>
		/// キー削除処理
		/// </summary>
		/// <param name="pPKeyName">サブキーまでのパス</param>
		/// <param name="pCKeyName">削除対象のキー名称</param>
		/// <param name="pRegistryIOKind">使用するレジストリの種類</param>
		/// <returns></returns>
		public static bool DelKey(string pPKeyName, string pCKeyName, RegistryIOKind pRegistryIOKind = RegistryIOKind.CurrentUser) {
			try {
				using (var skc = GetKind(pRegistryIOKind)) {
					using (var pKey = skc.OpenSubKey(pPKeyName, true)) {
						if (pKey == null) { return false; }
						// Throws, and so returns false, when the child key is missing or still has
						// subkeys.
						pKey.DeleteSubKey(pCKeyName);
					}
				}
			} catch {
				return false;
			}

			return true;
		}

		/// <summary>
		/// レジストリ種別判定処理
		/// </summary>
		/// <param name="pRegistryIOKind">使用するレジストリの種類</param>
		private static RegistryKey GetKind(RegistryIOKind pRegistryIOKind){
			switch (pRegistryIOKind){
				case RegistryIOKind.CurrentUser:return Registry.CurrentUser;
				case RegistryIOKind.LocalMachine:return Registry.LocalMachine;
			}
			// An unlisted kind gives null, which makes the callers' key access throw into their
			// catch.
			return null;
		}
	}
}
