<%@ Page Language="C#" MasterPageFile="~/SaralTDS.master" AutoEventWireup="true" Inherits="Challan_ChallansPaymentIntegration" Title="Challan Payment" %>
<%@ Register Assembly="ChallanPayment" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        function UpdateCheckBoxStatus() {
            var hidden = document.getElementById('<%= hdnIsChecked.ClientID %>');
            hidden.value = 'False';
        }
        function CheckAllRows(check) {
            var inputs = document.getElementsByTagName('input');
            for (var i = 0; i < inputs.length; i++) {
                if (inputs[i].type == 'checkbox' && inputs[i].id.indexOf('rptTempChallan') >= 0 && inputs[i].id.indexOf('chkSelect') >= 0) {
                    inputs[i].checked = check;
                }
            }
            UpdateCheckBoxStatus();
        }
    </script>
    <asp:Label ID="lblImport_Heading" runat="server" Text="Challan Payment" />
    <asp:UpdatePanel ID="updatepanelChallan" runat="server">
        <Triggers>
            <asp:PostBackTrigger ControlID="btnRequiredAmount" />
        </Triggers>
        <ContentTemplate>
            <asp:HiddenField ID="hdnIsSearchParameterChanged" runat="server" Value="0" />
            <asp:HiddenField ID="selectedPageSize" runat="server" Value="10" />
            <asp:HiddenField ID="selectedPageIndex" runat="server" Value="1" />
            <asp:HiddenField ID="hdnIsSearchActive" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsChalanNull" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsChecked" runat="server" Value="False" />
            <asp:HiddenField ID="hdnIsIB" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsUBI" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsUCO" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsSBP" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsCB" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsKB" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsCBI" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsAB" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsKGSGB" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsUB" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsSynd" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsOBC" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsCorp" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsJK" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsTMB" runat="server" Value="0" />
            <asp:HiddenField ID="hdnIsBOM" runat="server" Value="0" />
            <asp:Label ID="lblPopUpDummy" runat="server" />
            <ajaxToolkit:ModalPopupExtender ID="popUpCancel" runat="server" TargetControlID="lblPopUpDummy" PopupControlID="pnlCancel" CancelControlID="btnCloseCancelPopUp" BackgroundCssClass="popup" />
            <asp:Panel ID="pnlCancel" runat="server" CssClass="popup" style="display:none">
                <table>
                    <tr><td>Challan Date (dd/MM/yyyy)</td><td><asp:TextBox ID="txtChalGenDate" runat="server" /></td></tr>
                    <tr><td>Reason</td><td><asp:TextBox ID="txtCancelReason" runat="server" TextMode="MultiLine" /></td></tr>
                    <tr><td colspan="2">
                        <asp:Button ID="btnCancelPopUp" runat="server" Text="Cancel Challans" OnClick="btnCancelPopUp_Click" />
                        <asp:Button ID="btnCloseCancelPopUp" runat="server" Text="Close" />
                    </td></tr>
                </table>
            </asp:Panel>
            <table>
                <tr>
                    <td colspan="4" align="right">
                        <asp:Button ID="btnDisableMakePayment" runat="server" Text="Disable Make Payment" OnClick="btnDisableMakePayment_Click" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label1" runat="server" Text="Month" /></td>
                    <td>
                        <asp:DropDownList ID="ddlMonth" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged">
                            <asp:ListItem Value="4" Text="April" />
                            <asp:ListItem Value="5" Text="May" />
                            <asp:ListItem Value="6" Text="June" />
                            <asp:ListItem Value="7" Text="July" />
                            <asp:ListItem Value="8" Text="August" />
                            <asp:ListItem Value="9" Text="September" />
                            <asp:ListItem Value="10" Text="October" />
                            <asp:ListItem Value="11" Text="November" />
                            <asp:ListItem Value="12" Text="December" />
                            <asp:ListItem Value="1" Text="January" />
                            <asp:ListItem Value="2" Text="February" />
                            <asp:ListItem Value="3" Text="March" />
                        </asp:DropDownList>
                    </td>
                    <td><asp:Label ID="lblAccountType" runat="server" Text="Account Type" /></td>
                    <td>
                        <asp:CheckBox ID="chkType1" runat="server" Text="Staff" />
                        <asp:CheckBox ID="chkType2" runat="server" Text="Other Parties" />
                        <asp:CheckBox ID="chkType3" runat="server" Text="Vendor" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="lblAcc" runat="server" Text="Account No:" /></td>
                    <td colspan="3"><asp:TextBox ID="txtAccountNo" runat="server" /></td>
                </tr>
                <tr id="trindividuals" runat="server">
                    <td><asp:Label ID="lblIndividuals" runat="server" Text="Individuals Index No" /></td>
                    <td colspan="3"><asp:TextBox ID="txtIndividuals" runat="server" /></td>
                </tr>
                <tr>
                    <td colspan="4">
                        <asp:Button ID="bulkMakePayment" runat="server" Text="Bulk Make Payment" OnClick="bulkMakePayment_Click" />
                        <asp:Button ID="btnShow" runat="server" Text="Show Detail" OnClick="btnShow_Click" />
                        <asp:Button ID="btnErrorReport" runat="server" Text="Exception Report" OnClick="btnErrorReport_Click" />
                        <asp:Button ID="btnShowExcluded" runat="server" Text="Show Excluded" OnClick="btnShowExcluded_Click" />
                        <asp:Button ID="btnShowMismatch" runat="server" Text="Show Mismatch" OnClick="btnShowMismatch_Click" />
                        <asp:Button ID="btnRequiredAmount" runat="server" Text="Required Amount" OnClick="btnRequiredAmount_Click" />
                        <asp:Button ID="btnBalanceParkedAmount" runat="server" Text="Balance Parked Amount" Visible="false" OnClick="btnBalanceParkedAmount_Click" />
                        <asp:HyperLink ID="hlnkOpenException" runat="server" Target="_blank" Visible="false" />
                        <asp:HyperLink ID="hlnkOpenErrors" runat="server" Target="_blank" Visible="false" />
                    </td>
                </tr>
            </table>
            <asp:MultiView ID="mvChallan" runat="server" ActiveViewIndex="0">
                <asp:View ID="vwShowDetail" runat="server">
                    <asp:Repeater ID="rptBulkChallan" runat="server" OnItemDataBound="rptBulkChallan_ItemDataBound">
                        <HeaderTemplate>
                            <table class="grid">
                                <tr>
                                    <th>Branch</th>
                                    <th>Section</th>
                                    <th>Company Type</th>
                                    <th>Income Tax</th>
                                    <th id="thSurcharge" runat="server"><asp:Label ID="lblHeadSurchargeAmt" runat="server" Text="Surcharge" /></th>
                                    <th id="thCess" runat="server"><asp:Label ID="lblHeadCessAmt" runat="server" Text="Cess" /></th>
                                    <th>Total Amount</th>
                                    <th id="thChallanNo" runat="server"><asp:Label ID="lblHeadChallanNo" runat="server" Text="Challan No" /></th>
                                    <th id="thChallanDate" runat="server"><asp:Label ID="lblHeadChallanDate" runat="server" Text="Challan Date" /></th>
                                    <th id="thBSRCODE" runat="server"><asp:Label ID="lblHeadBSRCode" runat="server" Text="BSR Code" /></th>
                                </tr>
                        </HeaderTemplate>
                        <ItemTemplate>
                                <tr>
                                    <td><%# Eval("BranchName") %></td>
                                    <td><%# Eval("SectionName") %></td>
                                    <td><%# Eval("CompanyType") %></td>
                                    <td align="right"><%# Eval("IncomeTax") %></td>
                                    <td id="tdSurchage" runat="server" align="right"><asp:Label ID="lblSurcharge" runat="server" Text='<%# Eval("Surcharge") %>' /></td>
                                    <td id="tdCess" runat="server" align="right"><%# Eval("EducationCess") %></td>
                                    <td align="right"><%# Eval("TotalAmount") %></td>
                                    <td id="tdChallanNO" runat="server"><asp:Label ID="lblChallanNo" runat="server" Text='<%# Eval("ChallanNo") %>' /></td>
                                    <td id="tdChallanDate" runat="server"><asp:Label ID="lblChallanDate" runat="server" Text='<%# Eval("ChallanDate") %>' /></td>
                                    <td id="tdBSRCODE" runat="server"><asp:Label ID="lblBSRCode" runat="server" Text='<%# Eval("BSRCode") %>' /></td>
                                </tr>
                        </ItemTemplate>
                        <FooterTemplate>
                            </table>
                        </FooterTemplate>
                    </asp:Repeater>
                    <asp:Panel ID="navPanel" runat="server">
                        <asp:Label ID="ASPxLabel4" runat="server" Text="Page size" />
                        <asp:DropDownList ID="ddlGoTo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGoTo_SelectedIndexChanged">
                            <asp:ListItem Value="10" Text="10" />
                            <asp:ListItem Value="20" Text="20" />
                            <asp:ListItem Value="50" Text="50" />
                        </asp:DropDownList>
                        <asp:Label ID="lblGridStatus" runat="server" />
                        <asp:Button ID="btnFirst" runat="server" Text="First" OnClick="btnFirst_Click" />
                        <asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClick="btnPrevious_Click" />
                        <asp:TextBox ID="txtGoToPage" runat="server" Width="30" AutoPostBack="true" OnTextChanged="txtGoToPage_TextChanged" />
                        <asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
                        <asp:Button ID="btnLast" runat="server" Text="Last" OnClick="btnLast_Click" />
                    </asp:Panel>
                    <table>
                        <tr>
                            <td>
                                <asp:Button ID="btnBranchList" runat="server" Text="Branch List" OnClick="btnBranchList_Click" />
                                <asp:Button ID="btnGenerateTTUM" runat="server" Text="Generate TTUM" OnClick="btnGenerateTTUM_Click" />
                                <asp:Button ID="btnClearOltas" runat="server" Text="Clear TTUM" OnClick="btnClearOltas_Click" />
                                <asp:Button ID="btnCancelProcess" runat="server" Text="Cancel Process" OnClick="btnCancelProcess_Click" />
                                <asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
                                <asp:Button ID="btnGenerateOltas" runat="server" Text="Generate Oltas" OnClick="btnGenerateOltas_Click" />
                                <asp:Button ID="btnGenerateFiles" runat="server" Text="Generate Files" OnClick="btnGenerateFiles_Click" />
                            </td>
                        </tr>
                        <tr>
                            <td>
                                <asp:HyperLink ID="hlnDownloadRT" runat="server" Visible="false" />
                                <asp:HyperLink ID="hlnkDownloadRT02" runat="server" Visible="false" />
                                <asp:HyperLink ID="hlinkDownloadTTUM" runat="server" Visible="false" />
                                <asp:HyperLink ID="hlinkDownloadText" runat="server" Visible="false" />
                                <asp:HyperLink ID="hlnk26QV" runat="server" Visible="false" />
                            </td>
                        </tr>
                        <tr id="transactionSection" runat="server">
                            <td>
                                Transaction No <asp:TextBox ID="txtTransactionNo" runat="server" />
                                Transaction Date (dd/MM/yyyy) <asp:TextBox ID="txtTransactionDate" runat="server" />
                            </td>
                        </tr>
                    </table>
                </asp:View>
                <asp:View ID="vwFromTempChallan" runat="server">
                    <asp:Panel ID="Panel1" runat="server">
                        <asp:LinkButton ID="lnkbtnCheckAll" runat="server" Text="Check All" OnClientClick="CheckAllRows(true); return false;" />
                        <asp:LinkButton ID="lnkbtnUnCheckAll" runat="server" Text="Uncheck All" OnClientClick="CheckAllRows(false); return false;" />
                    </asp:Panel>
                    <table class="grid">
                        <tr>
                            <td id="rptrTD" runat="server">
                                <asp:Repeater ID="rptTempChallan" runat="server" OnItemDataBound="rptTempChallan_ItemDataBound">
                                    <HeaderTemplate>
                                        <table class="grid">
                                            <tr>
                                                <th>Select</th>
                                                <th>Branch</th>
                                                <th>Quarter</th>
                                                <th>Section</th>
                                                <th>Company Type</th>
                                                <th>Total Deduction</th>
                                            </tr>
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                            <tr>
                                                <td><asp:CheckBox ID="chkSelect" runat="server" /><asp:Label ID="lblID" runat="server" Text='<%# Eval("ChallanID") %>' style="display:none" /></td>
                                                <td><%# Eval("BranchName") %></td>
                                                <td><%# Eval("Quarter") %></td>
                                                <td><%# Eval("SectionName") %></td>
                                                <td><%# Eval("CompNonComp") %></td>
                                                <td align="right"><%# Eval("TotalDedAmount") %></td>
                                            </tr>
                                    </ItemTemplate>
                                    <FooterTemplate>
                                        </table>
                                    </FooterTemplate>
                                </asp:Repeater>
                            </td>
                        </tr>
                    </table>
                    <asp:Label ID="ASPxLabe15" runat="server" Text="Page size" />
                    <asp:DropDownList ID="cmbGoTo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbGoTo1_SelectedIndexChanged">
                        <asp:ListItem Value="10" Text="10" />
                        <asp:ListItem Value="20" Text="20" />
                        <asp:ListItem Value="50" Text="50" />
                    </asp:DropDownList>
                    <asp:Label ID="lblGridStatus1" runat="server" />
                    <asp:Button ID="btnFirst1" runat="server" Text="First" OnClick="btnFirst1_Click" />
                    <asp:Button ID="btnPrevious1" runat="server" Text="Previous" OnClick="btnPrevious1_Click" />
                    <asp:TextBox ID="txtGoToPage1" runat="server" Width="30" AutoPostBack="true" OnTextChanged="txtGoToPage1_TextChanged" />
                    <asp:Button ID="btnNext1" runat="server" Text="Next" OnClick="btnNext1_Click" />
                    <asp:Button ID="btnLast1" runat="server" Text="Last" OnClick="btnLast1_Click" />
                    <br />
                    <asp:Button ID="btnTempOK" runat="server" Text="OK" OnClick="btnTempOK_Click" />
                    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
                    <asp:Button ID="btnCreateAll" runat="server" Text="Create All" OnClick="btnCreateAll_Click" />
                    <asp:Button ID="btnTempClose" runat="server" Text="Close" OnClick="btnTempClose_Click" />
                    <asp:Button ID="btnReport" runat="server" Text="Report" OnClick="btnReport_Click" />
                </asp:View>
            </asp:MultiView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
