#!/usr/bin/env python3
"""Stand-in for the archive update site that FormArchivio's "Aggiorna da internet" downloads from
over https, which can't be reached here. It listens on 127.0.0.1:PORT as the program's proxy: a
CONNECT gets 200 and then TLS with the certificate CERT (its key in KEY), which the program must
trust; a GET of any path ending in /updates/archivio_lotto.zip is answered with a zip, made at each
request, holding ARCHIVE as archivio_lotto.txt; any other path gets 404.
Usage: update_server.py PORT ARCHIVE CERT KEY"""
import http.server, io, ssl, sys, zipfile

context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(sys.argv[3], sys.argv[4])

class Handler(http.server.BaseHTTPRequestHandler):
    def do_CONNECT(self):
        self.send_response(200)
        self.end_headers()
        self.connection = context.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile('rb')
        self.wfile = self.connection.makefile('wb')
        self.handle_one_request()

    def do_GET(self):
        if not self.path.endswith('/updates/archivio_lotto.zip'):
            self.send_error(404)
            return
        data = io.BytesIO()
        with zipfile.ZipFile(data, 'w', zipfile.ZIP_DEFLATED) as archive:
            archive.write(sys.argv[2], 'archivio_lotto.txt')
        self.send_response(200)
        self.send_header('Content-Type', 'application/zip')
        self.send_header('Content-Length', str(len(data.getvalue())))
        self.end_headers()
        self.wfile.write(data.getvalue())

http.server.HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
