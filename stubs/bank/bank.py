#!/usr/bin/env python3
"""Stand-in for the banks' payment-gateway servers (they cannot be reached from here), on 127.0.0.1:8090.

It checks each request the way the bank does (checksum, AES, signature, merchant), moves money between the
accounts of bank.json (a positive amount within the account's balance succeeds) and answers in the format that
BankResponse parses for that bank group:
  /hdfc     group 0  HDFC redirect, CRC32 checksum        -> browser sent back to DynamicUrl
  /axis     group 2  Axis redirect, AES QS               -> browser sent back to RU with AES QR
  /atom     group 10 ATOM redirect, HMAC-SHA512 signature -> browser sent back to ru; its reconciliation (merchanttxnid)
  /fcrtxn   group 3  FCRTXN XML hold/release, server to server
  /sib      group 20 SIB block form POST, server to server
  /upihdfc  group 35 HDFC UPI collect JSON, server to server
  /ici      group 1  ICICI redirect (MD=P), Base64 QS       -> browser sent back to RU; verification (MD=V) of a paid one
  /recon    TechProcess's reconciliation (SOAP validateMerchantDetails) of an FCRTXN hold
  /dp/...   the DP banks' hold services (dp.py)
"""
import base64, hashlib, hmac, html, itertools, json, os, re, sys, time, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit
from cryptography.hazmat.primitives import padding
from cryptography.hazmat.primitives.ciphers import Cipher, algorithms, modes
import dp

CONF = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "bank.json")))
MERCHANTS, ACCOUNTS = CONF["merchants"], CONF["accounts"]
HOLDS, PAID = {}, {}          # account -> held amount; transaction ref -> amount paid
REFNO = itertools.count(int(time.time()) % 1000000 * 100)


def aes(key, iv, data, encrypt):
    mode = modes.CBC(iv) if iv else modes.ECB()
    c = Cipher(algorithms.AES(key), mode)
    if encrypt:
        p = padding.PKCS7(128).padder()
        e = c.encryptor()
        return e.update(p.update(data) + p.finalize()) + e.finalize()
    d, u = c.decryptor(), padding.PKCS7(128).unpadder()
    return u.update(d.update(data) + d.finalize()) + u.finalize()


def axis_key(key):           # BankRequest.AESEncodeDecode: key and IV are the key text cut or padded to 16 bytes
    return (key.encode()[:16]).ljust(16, b"\0")


def debit(account, amount, hold=False):
    """A positive amount within the account's balance succeeds; returns an error text or None."""
    if account not in ACCOUNTS:
        return "Invalid account"
    if amount <= 0:
        return "Invalid amount"
    if amount > ACCOUNTS[account]:
        return "Insufficient funds"
    ACCOUNTS[account] -= amount
    if hold:
        HOLDS[account] = HOLDS.get(account, 0) + amount
    return None


def num(text):
    try:
        return float(text)
    except (TypeError, ValueError):
        return 0.0


def element(body, name):
    """The text of an XML element (with or without a namespace prefix), empty when there is none."""
    return (re.search(r"<(?:\w+:)?%s>([^<]*)<" % name, body) or re.search("()", "")).group(1)


def paid(txn, amount):
    """Whether that amount was paid for that transaction."""
    return txn in PAID and abs(PAID[txn] - num(amount)) < 0.005


def send_back(url, fields, method="get"):
    """The page that sends the browser back to the merchant's return URL with the reply."""
    inputs = "".join('<input type="hidden" name="%s" value="%s"/>' % (html.escape(k), html.escape(str(v))) for k, v in fields.items())
    return ('<html><body onload="document.forms[0].submit()"><form method="%s" action="%s">%s'
            '<noscript><input type="submit" value="Continue"/></noscript></form></body></html>') % (method, html.escape(url), inputs)


def hdfc(q):
    key = MERCHANTS.get(q.get("MerchantCode"))
    ru = q.get("DynamicUrl", "")
    parts = [q.get(k, "") for k in ("ClientCode", "MerchantCode", "TxnCurrency", "TxnAmount", "TxnScAmount", "MerchantRefNo",
                                    "SuccessStaticFlag", "FailureStaticFlag", "Date")]
    if key is None or str(zlib.crc32(("".join(parts) + ru + key).encode())) != q.get("CheckSum"):
        return 400, "text/plain", "CheckSum mismatch"
    amount = num(q.get("TxnAmount")) + num(q.get("TxnScAmount"))
    err = debit(q.get("ClientAccNum", q.get("ClientCode")), amount)
    ref = "0" if err else str(next(REFNO))
    if not err:
        PAID[q["MerchantRefNo"]] = amount
    reply = {"ClientCode": parts[0], "MerchantCode": parts[1], "TxnCurrency": parts[2], "TxnAmount": parts[3], "TxnScAmount": parts[4],
             "MerchRefNo": parts[5], "StSucFlg": parts[6], "StFailFlg": parts[7], "Date": parts[8], "BankRefNo": ref,
             "Message": err or "-", "ClientAccNum": q.get("ClientAccNum", "")}
    check = "|".join(list(reply.values())[:11] + [key])
    reply["CheckSum"] = str(zlib.crc32(check.encode()))
    return 200, "text/html", send_back(ru, reply)


def axis(q):
    key = axis_key(next((k for m, k in MERCHANTS.items() if m.startswith("AXIS")), ""))
    try:
        data = dict(p.split("~", 1) for p in aes(key, key, base64.b64decode(q.get("QS", "")), False).decode().split("$"))
    except Exception:
        return 400, "text/plain", "Invalid QS"
    if data.get("PID") not in MERCHANTS:
        return 400, "text/plain", "Invalid merchant"
    err = debit(data.get("PRN1", ""), num(data.get("AMT")))
    if not err:
        PAID[data["PRN"]] = num(data["AMT"])
    reply = "PRN=%s&ITC=%s&AMT=%s&CRN=%s&BID=%s&PAID=%s" % (data["PRN"], data.get("ITC", ""), data.get("AMT", ""), data.get("CRN", ""),
                                                           "0" if err else next(REFNO), "N" if err else "Y")
    return 200, "text/html", send_back(q.get("RU", ""), {"QR": base64.b64encode(aes(key, key, reply.encode(), True)).decode()})


def atom(q):
    if "merchanttxnid" in q:                                   # reconciliation of a return: was that amount paid for it?
        ok = q.get("merchantid") in MERCHANTS and paid(q["merchanttxnid"], q.get("amt"))
        return 200, "application/xml", '<VerifyOutput MerchantID="%s" MerchantTxnID="%s" AMT="%s" VERIFIED="%s"/>' % (
            html.escape(q.get("merchantid", "")), html.escape(q["merchanttxnid"]), html.escape(q.get("amt", "")), "SUCCESS" if ok else "FAILED")
    key = MERCHANTS.get(q.get("login"))
    text = "".join(q.get(k, "") for k in ("login", "pass", "ttype", "prodid", "txnid", "amt", "txncurr"))
    if key is None or hmac.new(key.encode(), text.encode(), hashlib.sha512).hexdigest() != q.get("signature"):
        return 400, "text/plain", "Invalid signature"
    err = debit(q.get("custacc", ""), num(q.get("amt")))
    if not err:
        PAID[q["txnid"]] = num(q["amt"])
    reply = {"mmp_txn": next(REFNO), "mer_txn": q.get("txnid", ""), "amt": q.get("amt", ""), "prod": q.get("prodid", ""),
             "date": time.strftime("%a %b %d %H:%M:%S IST %Y"), "bank_txn": "0" if err else next(REFNO), "f_code": "F" if err else "Ok",
             "clientcode": q.get("clientcode", ""), "discriminator": q.get("mdd", "NB"), "desc": err or "Success"}
    return 200, "text/html", send_back(q.get("ru", ""), reply)


def fcrtxn(body):
    tag = lambda t: element(body, t)
    acct, amount = tag("HOLDACCTNO"), num((re.search(r'AMOUNT="([^"]*)"', body) or re.search("()", "")).group(1))
    if tag("AGENCYID") not in MERCHANTS:
        err = "Invalid agency"
    elif tag("TRANSACTIONID") == "7003":                       # release of a hold
        err = None if 0 < amount <= HOLDS.get(acct, 0) else "Release exceeds hold"
        if not err:
            HOLDS[acct] -= amount
            ACCOUNTS[acct] += amount
    else:                                                      # 7017 hold
        err = debit(acct, amount, hold=True)
        if not err:
            PAID[tag("TXNREFNO")] = amount
    info = "<REFNO>%s</REFNO><RESPCODE>%s</RESPCODE><RESPMSG>%s</RESPMSG>" % ("0" if err else next(REFNO), "51" if err else "0", err or "SUCCESS")
    return 200, "application/xml", re.sub("<RESPONSEINFO>.*</RESPONSEINFO>", "<RESPONSEINFO>%s</RESPONSEINFO>" % info, body, flags=re.S)


def sib(q):
    acct, amount, hold = q.get("blockAcid", ""), num(q.get("blockAmt")), q.get("flg") == "P"
    if hold:
        err = debit(acct, amount, hold=True)
    else:
        err = None if 0 < amount <= HOLDS.get(acct, 0) else "Release exceeds block"
        if not err:
            HOLDS[acct] -= amount
            ACCOUNTS[acct] += amount
    return 200, "text/plain", "|".join(["091" if err else "000", "17P" if hold else "17N", acct, q.get("blockAmt", ""),
                                        "0" if err else str(next(REFNO)), q.get("blockTranNumber", "")])


def upihdfc(body):
    req = json.loads(body)
    keys = MERCHANTS.get(req.get("pgMerchantId"), "|").split("|")
    try:
        f = aes(keys[0].encode(), None, bytes.fromhex(req["requestMsg"]), False).decode().split("|")
    except Exception:
        return 400, "text/plain", "Invalid request"
    err = debit(f[13] if len(f) > 13 else "", num(f[3]))      # payer's account after the request type
    if not err:
        PAID[f[1]] = num(f[3])
    reply = "|".join([f[1], "0" if err else str(next(REFNO)), f[3], time.strftime("%Y:%m:%d %H:%M:%S"), "FAILURE" if err else "SUCCESS",
                      err or "Transaction success", f[13] if len(f) > 13 else "", f[2]])
    return 200, "text/plain", aes(keys[1].encode(), None, reply.encode(), True).hex().upper()


def ici(q):
    if q.get("MD") == "P":                                     # payment: QS is PRN|ITC|AMT|CRN|RU|CG|ACNO, Base64
        try:
            data = dict(p.split("=", 1) for p in base64.b64decode(q.get("QS", "").replace(" ", "+")).decode().split("|"))
        except Exception:
            return 400, "text/plain", "Invalid QS"
        if q.get("PID") not in MERCHANTS:
            return 400, "text/plain", "Invalid merchant"
        err = debit(data.get("ACNO", ""), num(data.get("AMT")))
        if not err:
            PAID[data["PRN"]] = num(data["AMT"])
        reply = {"BID": "0" if err else str(next(REFNO)), "PAID": "N" if err else "Y"}
        qs = "PRN=%s|ITC=%s|AMT=%s|CRN=%s|PAID=%s|BID=%s" % (data["PRN"], data.get("ITC", ""), data.get("AMT", ""), data.get("CRN", ""), reply["PAID"], reply["BID"])
        reply["QS"] = base64.b64encode(qs.encode()).decode()
        return 200, "text/html", send_back(data.get("RU", ""), reply, "post")
    ok = q.get("MD") == "V" and paid(q.get("PRN"), q.get("AMT"))
    return 200, "application/xml", '<VerifyOutput PRN="%s" AMT="%s" STATUS="%s"/>' % (html.escape(q.get("PRN", "")), html.escape(q.get("AMT", "")),
                                                                                      "SUCCESS" if ok else "FAILURE")


def recon(body):
    arg = lambda t: element(body, t)
    txn = arg("strTxnRefNo")
    err = None if arg("strMerchantId") in MERCHANTS and txn in PAID else "Transaction not found"
    reply = ("<FCRTXN><KEYINFO><DATETIME>%s</DATETIME><TRANSACTIONID>7017</TRANSACTIONID><AGENCYID>%s</AGENCYID><TXNREFNO>%s</TXNREFNO></KEYINFO>"
             "<HOLDACCTNO></HOLDACCTNO><AMOUNT>%s</AMOUNT><RESPONSEINFO><REFNO>%s</REFNO><RESPCODE>%s</RESPCODE><RESPMSG>%s</RESPMSG></RESPONSEINFO></FCRTXN>") % (
        arg("strTxnDate"), arg("strMerchantId"), txn, PAID.get(txn, 0), "0" if err else next(REFNO), "51" if err else "0", err or "SUCCESS")
    return 200, "text/xml; charset=utf-8", ('<s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/"><s:Body><validateMerchantDetailsResponse '
                                            'xmlns="http://tempuri.org/"><validateMerchantDetailsResult>%s</validateMerchantDetailsResult>'
                                            '</validateMerchantDetailsResponse></s:Body></s:Envelope>' % html.escape(reply))


class Bank(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"      # answers "Expect: 100-continue" (DataSender sets Expect100Continue for SIB); one request a connection
    def handle_one(self, body):
        path = urlsplit(self.path)
        q = dict(parse_qsl(path.query, keep_blank_values=True))
        if body and not body.lstrip().startswith(("<", "{")):
            q.update(parse_qsl(body, keep_blank_values=True))
        routes = {"/hdfc": lambda: hdfc(q), "/axis": lambda: axis(q), "/atom": lambda: atom(q), "/fcrtxn": lambda: fcrtxn(body),
                  "/sib": lambda: sib(q), "/upihdfc": lambda: upihdfc(body), "/ici": lambda: ici(q),
                  "/recon": lambda: recon(body)}
        if path.path.startswith("/dp/"):       # the DP banks (dp.py)
            code, ctype, text = dp.serve(path.path[4:], path.query, body, send_back)
        else:
            code, ctype, text = routes[path.path]() if path.path in routes else (404, "text/plain", "Unknown service")
        data = text.encode()
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.handle_one("")

    def do_POST(self):
        self.handle_one(self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode())


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8090), Bank).serve_forever()
