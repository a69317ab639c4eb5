using UnityEngine;

public class SeasonalSaleHandler {
    public class SaleDefinition {
        public SaleType saleType;
        public bool saleButtonCustomColor;
        public Color saleButtonColor;
        public string saleButtonSpriteName;
    }

    // The seasonal sale that the sales calendar of the server configuration runs now; null when none.
    public SaleDefinition saleDefinition;

    public bool IsSeasonal(SaleType type) {
        return saleDefinition != null && saleDefinition.saleType == type;
    }
}
