#pragma warning disable 1591

namespace Setup.Properties {
    
    
    /// <summary>
    ///   ó•ãLèåå‚å^ÇµÇƒÇ¢ÇÈÉäÉ\Å[ÉXÇû»å`Ç»ÇÃÇ≈ÅAägÇ§ÇÃÇ…óòópÇ≥ÇÍÇÈÅAå^éwíËÇ∑ÇÈÇ»Ç«ÇÃ
    ///   ã@î\Ç»Ç«ÇÃÉäÉ\Å[ÉXä«óùÇ»ÇÂÇ—ÉCÉìÉ^Å[ÉîÉììô
    ///   ÇçsÇ¢Ç‹Ç∑ÅB
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   ÇªÇÃÉNÉâÉXÇ™égópÇ∑ÇÈÉLÉÉÉbÉVÉãÇ≥ÇÍÇΩ ResourceManager ÉCÉìÉXÉ^ÉìÉXÇï‘ÇµÇ‹Ç∑ÅB
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Setup.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   ÇªÇÃÉäÉ\Å[ÉX ÉãÉbÉNÉAÉbÉvÉ^ÉGÉìÉeÉBÉeÉBÅ[Çégópí¸ÇÈÅAå^ïtÇ´ÇÃÉäÉ\Å[ÉXÅ@ÉåÉnÉCÉìÉ_Å[Çç≈èàóùÇµÇ‹Ç∑ÅB
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}

#pragma warning restore 1591
