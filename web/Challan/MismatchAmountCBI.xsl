<?xml version="1.0" encoding="utf-8"?>
<!-- The mismatch report for CBI, with the branch's parking account: the rows of Errors.xml (DocumentElement/Mismatch) as an HTML table. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />
  <xsl:template match="/DocumentElement">
    <html>
      <head><title>Deduction Mismatch</title></head>
      <body>
        <h3>Parked amount and deductions that differ</h3>
        <table border="1" cellpadding="3" cellspacing="0">
          <tr>
            <th>Branch Code</th>
            <th>Branch Name</th>
            <th>Form Type</th>
            <th>Account No</th>
            <th>Parked Amount</th>
            <th>Deduction Amount</th>
            <th>Difference</th>
          </tr>
          <xsl:for-each select="Mismatch">
            <tr>
              <td><xsl:value-of select="BranchCode" /></td>
              <td><xsl:value-of select="BranchName" /></td>
              <td><xsl:value-of select="FormType" /></td>
              <td><xsl:value-of select="AccountNo" /></td>
              <td align="right"><xsl:value-of select="ParkedAmount" /></td>
              <td align="right"><xsl:value-of select="DeductionAmount" /></td>
              <td align="right"><xsl:value-of select="Difference" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
