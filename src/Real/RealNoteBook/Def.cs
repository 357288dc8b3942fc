/*
 * Holds application-wide constants and read-only settings: file names and extensions, layout
 * spacing, font size choices, column indices and headings for the list file, embedded resource
 * names for button icons, and link marker strings. The static constructor reads the running
 * assembly's name once and derives the resource prefix from it. The icon names in IconName are
 * then built from that prefix.
 */
namespace RealNoteBook {
  /// <summary>共通定義クラス</summary>
  public class Def {
    /*****************
     * 共通変数・定数 *
     *****************/
    /// <summary>プロジェクト名</summary>
    public static readonly string ProjectName;

    /// <summary>リソースフォルダ名</summary>
    public static readonly string ResourceDir;

    /// <summary>プログラムアイコン取得用リソース名</summary>
    public static readonly string ProgramImg;

    /// <summary>作成年（yyyy）</summary>
    public const int MakeYear = 2021;

    /// <summary>スクロールバー幅</summary>
    public const int ScrollWidth = 20;

    /// <summary>メニューの文字列長さ</summary>
    public const int MenuCharLen = 40;

    /// <summary>パスや繰り返し入力項目の記録用ファイル名</summary>
    public const string PathFileName = "CmbPath.txt";

    /// <summary>フォルダ情報記録用ファイル名</summary>
    public const string IndexFile = "index.rnb";

    /// <summary>設定ファイル格納ディレクトリ名</summary>
    public const string SettingDir = "Setting";

    /// <summary>統合設定ファイル名</summary>
    public const string AllSettingFile = "AllSetting.txt";

    /// <summary>新規ファイル作成時の既定名称（これに連番を付与）</summary>
    public const string NewFileName = "新しいドキュメント";

    /// <summary>カラム幅調整の限界（下限）</summary>
    public const int GrdColWidthMin = 10;

    /// <summary>表示可能なフォントサイズ一覧</summary>
    public static readonly System.Collections.Generic.List<int> FontSize = new System.Collections.Generic.List<int>{ 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

    /// <summary>複数行テキストの右矢印表示領域の幅</summary>
    public const int RcbWidth = 20;

    /// <summary>複数行選択リストボックスの右方向の表示摘要幅</summary>
    public const int SelLBSpRight = 15;

    /// <summary>複数行選択リストボックスの下方向の表示摘要幅</summary>
    public const int SelLBSpDown = 20;

    /// <summary>スペース長</summary>
    public class Sp {
      /// <summary>余白（左、右、上）</summary>
      public const int Out = 5;

      /// <summary>余白（下）</summary>
      public const int OutDown = 50;

      /// <summary>余白（GroupBox間など）</summary>
      public const int In = 5;
    }

    /// <summary>ファイル拡張子</summary>
    public class FileExt {
      /// <summary>暗号化なし</summary>
      public const string None = "rnb";

      /// <summary>暗号化済み</summary>
      public const string Crypt = "rnc";
    }

    /// <summary>一覧情報記録用ファイル列情報</summary>
    public class FileLst {
      /// <summary>
      /// Name of the list-information file; it uses the same rnb extension as FileExt.None and
      /// IndexFile.
      /// </summary>
      public static readonly string FileName = "explorer.rnb";

      /// <summary>列情報</summary>
      public class Col {
        /// <summary>ファイル名</summary>
        public class Name {
          /// <summary>
          /// Column positions in the list file are zero-based and consecutive: file name 0, comment
          /// 1, update date 2.
          /// </summary>
          public static readonly int No = 0;
          /// <summary>
          /// Heading text for this column, kept beside No so a caller can address the column by
          /// index and label it with this string.
          /// </summary>
          public static readonly string HeadName = "ファイル名";
        }

        /// <summary>コメント</summary>
        public class Comment {
          public static readonly int No = 1;
          public static readonly string HeadName = "コメント";
        }

        /// <summary>更新日時</summary>
        public class UpdateDate {
          public static readonly int No = 2;
          public static readonly string HeadName = "更新日時";
        }
      }
    }

    /// <summary>ボタン用のアイコンファイル名</summary>
    public class IconName {
      /// <summary>
      /// Each icon name is the resource prefix plus a file name. Reading any of these first runs
      /// Def's static constructor, so ResourceDir is already set when these values are built.
      /// Example: with the prefix P.Resources, Left becomes P.Resources.Left.png.
      /// </summary>
      public static readonly string Left = ResourceDir + ".Left.png";
      public static readonly string Right = ResourceDir + ".Right.png";
      public static readonly string FixWidthOn = ResourceDir + ".FixWidthOn.png";
      public static readonly string FixWidthOff = ResourceDir + ".FixWidthOff.png";
      public static readonly string Dir = ResourceDir + ".Dir.png";
      public static readonly string File = ResourceDir + ".File.png";
      public static readonly string Lock = ResourceDir + ".Lock.png";
      public static readonly string Unlock = ResourceDir + ".Unlock.png";
    }

    /// <summary>リンクを表す文字列</summary>
    public class LinkStr {
      /// <summary>
      /// Marker strings for file, folder and web links and for folder links; unlike IconName these
      /// are plain text values, not resource names.
      /// </summary>
      public static readonly string HyperLinkFile = "🔗";
      public static readonly string HyperLinkDir = "📂";
      public static readonly string HyperLinkUrl = "🌐";
      public static readonly string DirLink = "🖿";
    }

    /****************
     * メインメソッド *
     ***************/
    /// <summary>静的コンストラクタ（アセンブリ参照）</summary>
    static Def() {
      // The executing assembly's simple name, without version or culture, is the prefix for every
      // resource name built in this class.
      ProjectName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
      // Example: for an assembly named App, ResourceDir is App.Resources and ProgramImg is
      // App.Resources.Img.png, which matches the usual embedded-resource naming for files in a
      // Resources folder.
      ResourceDir = ProjectName + ".Resources";
      ProgramImg = ResourceDir + ".Img.png";
    }

  }
}
