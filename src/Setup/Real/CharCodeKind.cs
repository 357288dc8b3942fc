namespace Real {
	/// <summary>文字コード種別。</summary>
	public enum CharCodeKind {
		/// <summary>Shift-JIS かつ CrLf（改行コード）。</summary>
		ShiftJis_CrLf,

		/// <summary>UTF-8 かつ BOM付き かつ CrLf（改行コード）。</summary>
		Utf8_CrLf,

		/// <summary>UTF-8 かつ BOM付き かつ Lf （改行コード）。</summary>
		Utf8_Lf,

		/// <summary>Euc-jp かつ Lf （改行コード）。</summary>
		EucJp_Lf,

		/// <summary>Unicode かつ CrLf（改行コード）。</summary>
		UniCode_CrLf,
	}
}
